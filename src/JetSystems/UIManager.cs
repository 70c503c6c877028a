/*
 * Holds one static screen state that IsGame reports. It is Menu after each Awake, Game after Play,
 * and LevelComplete or Gameover once other code invokes setLevelCompleteDelegate or
 * setGameoverDelegate. Each instance hooks its handlers to those two delegates in Awake and
 * unhooks them in OnDestroy, so a destroyed instance is no longer called after a reload. Level
 * complete is passed on through onLevelCompleteSet with the star count; Next and Retry only raise
 * their static events.
 */
using UnityEngine;

namespace JetSystems
{
    /// <summary>
    /// The screen state: menu when the scene loads, game after Play, then level complete or game over.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        enum GameState {Menu, Game, LevelComplete, Gameover};
        /// <summary>
        /// Static, so every instance shares it and it survives a reload until Awake resets it.
        /// </summary>
        static GameState gameState;

        public delegate void SetLevelCompleteDelegate(int starsCount);
        public static SetLevelCompleteDelegate setLevelCompleteDelegate;

        public delegate void SetGameoverDelegate();
        public static SetGameoverDelegate setGameoverDelegate;

        public delegate void OnLevelCompleteSet(int starsCount);
        public static OnLevelCompleteSet onLevelCompleteSet;

        public delegate void OnButtonPressed();
        public static OnButtonPressed onNextLevelButtonPressed;
        public static OnButtonPressed onRetryButtonPressed;

        void Awake()
        {
            gameState = GameState.Menu;
            setLevelCompleteDelegate += SetLevelComplete;
            setGameoverDelegate += SetGameover;
        }

        void OnDestroy()
        {
            setLevelCompleteDelegate -= SetLevelComplete;
            setGameoverDelegate -= SetGameover;
        }

        public static bool IsGame()
        {
            return gameState == GameState.Game;
        }

        void SetLevelComplete(int starsCount)
        {
            gameState = GameState.LevelComplete;
            onLevelCompleteSet?.Invoke(starsCount);
        }

        void SetGameover()
        {
            gameState = GameState.Gameover;
        }

        public void PlayButtonCallback()
        {
            gameState = GameState.Game;
        }

        public void NextButtonCallback()
        {
            onNextLevelButtonPressed?.Invoke();
        }

        public void RetryButtonCallback()
        {
            onRetryButtonPressed?.Invoke();
        }
    }
}
