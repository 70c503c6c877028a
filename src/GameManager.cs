/*
 * Reloads scene 0 when the UI reports that next level or retry was pressed. Both paths load the
 * same scene, and LevelManager picks the level prefab from the stored level number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using JetSystems;

public class GameManager : MonoBehaviour
{
    void Awake()
    {
        UIManager.onNextLevelButtonPressed += SetNextLevel;
        UIManager.onRetryButtonPressed += RetryLevel;
    }

    void OnDestroy()
    {
        UIManager.onNextLevelButtonPressed -= SetNextLevel;
        UIManager.onRetryButtonPressed -= RetryLevel;
    }

    void SetNextLevel()
    {
        // Unsubscribes before loading so this handler cannot fire twice. The later removal in
        // OnDestroy then removes nothing.
        UIManager.onNextLevelButtonPressed -= SetNextLevel;
        SceneManager.LoadScene(0);
    }

    void RetryLevel()
    {
        UIManager.onRetryButtonPressed -= RetryLevel;
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Takes the same scene reload as the next-level path.
    /// </summary>
    public void Retry()
    {
        SetNextLevel();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
