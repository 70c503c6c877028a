/*
 * Runs the level as a state machine. It waits in Pending until a ball first drops, then stays in a
 * first phase until BallsParent is empty. A two-second camera move follows, and the next
 * first-dropped ball starts the second phase, which ends when balls run out again. The final
 * picker's count then chooses level complete with stars or game over.
 */
using UnityEngine;
using JetSystems;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// States only move forward in the listed order, and Update has no branch for Ended, so
    /// checking stops there.
    /// </summary>
    enum State {Pending, InFirstPhase, Transitionning, InSecondPhase, Ended};
    State state;

    public static LevelManager instance;

    public delegate void OnSecondPhaseStarted();
    public static OnSecondPhaseStarted onSecondPhaseStarted;

    [Header(" Main Settings ")]
    [SerializeField] Transform cameraTransform;
    [SerializeField] Vector3 cameraSecondPhasePosition;

    [Header(" Elements ")]
    [SerializeField] BallsPicker finalBallsPicker;

    [Header(" Levels ")]
    [SerializeField] GameObject[] levelPrefabs;

    int level;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        // A missing key reads as 0, so a first run starts at the first prefab.
        level = PlayerPrefs.GetInt("LEVEL");
        state = State.Pending;

        UIManager.onLevelCompleteSet += IncreaseLevel;
    }

    void OnDestroy()
    {
        UIManager.onLevelCompleteSet -= IncreaseLevel;
    }
 
    // Start is called before the first frame update
    void Start()
    {
        SpawnLevel();
    }

    // Update is called once per frame
    void Update()
    {
        if(state == State.InFirstPhase)
        {
            CheckIfShouldStartTransition();
            return;
        }

        if(state == State.InSecondPhase)
        {
            CheckIfShouldEndSecondPhase();
            return;
        }
    }

    void SpawnLevel()
    {
        transform.Clear();

        int index = GetLevelToSpawnIndex();
        Debug.Log("Index : " + index);

        Instantiate(levelPrefabs[index], transform);
    }

    int GetLevelToSpawnIndex()
    {
        // Wraps around the prefab list: level 7 with 3 prefabs spawns index 1.
        return level % levelPrefabs.Length;
    }

    /// <summary>
    /// Each container calls this on its first drop. During the first or second phase extra calls do
    /// nothing. During the transition, the first converted picker's drop moves the level into the
    /// second phase.
    /// </summary>
    public void OnFirstBallDropped()
    {
        if(state == State.Pending)
        {
            StartFirstPhase();
            return;
        }
        if(state == State.Transitionning)
        {
            StartCheckingSecondPhase();
            return;
        }
    }

    void StartFirstPhase()
    {
        state = State.InFirstPhase;
    }

    void CheckIfShouldStartTransition()
    {
        if(BallsParent.instance.StillHaveBalls())
        {
            return;
        }
        StartTransition();
    }

    void StartTransition()
    {
        state = State.Transitionning;
        MoveCameraToSecondPhasePosition();
    }

    void MoveCameraToSecondPhasePosition()
    {
        // StartSecondPhase runs when the two-second tween finishes, which is when non-final
        // pickers become containers. The state stays Transitionning until one of them drops a
        // ball.
        LeanTween.move(cameraTransform.gameObject, cameraSecondPhasePosition, 2).setOnComplete(StartSecondPhase);
    }

    void StartSecondPhase()
    {
        onSecondPhaseStarted?.Invoke();
    }

    void StartCheckingSecondPhase()
    {
        state = State.InSecondPhase;
    }

    void CheckIfShouldEndSecondPhase()
    {
        if(BallsParent.instance.StillHaveBalls())
        {
            return;
        }
        EndLevel();
    }

    void EndLevel()
    {
        state = State.Ended;
        if(finalBallsPicker.HasCollectedEnoughBalls())
        {
            // Stars are the count divided by 50, capped at 3: 120 balls give 2 and 180 give 3.
            // This branch needs at least 50 balls, so it always awards at least 1 star.
            int starsReceived = finalBallsPicker.GetBallCount() / 50 >= 3 ? 3 : finalBallsPicker.GetBallCount() / 50;
            UIManager.setLevelCompleteDelegate?.Invoke(starsReceived);
        }
        else
            UIManager.setGameoverDelegate?.Invoke();
    }

    /// <summary>
    /// The int from the level-complete event is ignored, and the new level is saved at once.
    /// </summary>
    void IncreaseLevel(int none)
    {
        level++;
        PlayerPrefs.SetInt("LEVEL", level);
    }
}
