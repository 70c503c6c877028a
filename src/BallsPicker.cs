/*
 * Counts and destroys balls that enter its trigger. When LevelManager announces the second phase,
 * a non-final picker turns into a BallsContainer holding its collected count. The final picker
 * stays, shows its count against 50, and decides the level result.
 */
using UnityEngine;
using TMPro;

public class BallsPicker : MonoBehaviour
{
    [Header(" Settings ")]
    [SerializeField] bool isFinal;
    [SerializeField] TextMeshPro ballCountText;
    [SerializeField] BallsContainer ballsContainerPrefab;

    int ballCount;

    void Awake()
    {
        // Only non-final pickers subscribe, and OnDestroy repeats the same check, so the static
        // delegate keeps no handler from a destroyed picker.
        if(!isFinal)
        {
            LevelManager.onSecondPhaseStarted += TurnIntoBallsContainer;
        }
    }

    void OnDestroy()
    {
        if(!isFinal)
        {
            LevelManager.onSecondPhaseStarted -= TurnIntoBallsContainer;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        UpdateBallCount();
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing A runs the same conversion by hand.
        if(Input.GetKeyDown(KeyCode.A))
        {
            TurnIntoBallsContainer();
        }
    }

    /// <summary>
    /// Every collider entering the trigger is destroyed and counted, whether or not it carries a
    /// Ball.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        PickBall(other.gameObject);
    }

    void PickBall(GameObject ball)
    {
        Destroy(ball);
        Taptic.Light();
        ballCount++;
        UpdateBallCount();
    }

    void UpdateBallCount()
    {
        if(isFinal)
        {
            ballCountText.text = ballCount + "/" + 50;
            return;
        }
        ballCountText.text = ballCount.ToString();
    }

    void TurnIntoBallsContainer()
    {
        if(isFinal)
        {
            return;
        }
        // The new container starts with this picker's count. Destroying the picker then also
        // unsubscribes it through OnDestroy.
        Instantiate(ballsContainerPrefab, transform.position, Quaternion.identity).Configure(ballCount);
        Destroy(gameObject);
    }

    public bool HasCollectedEnoughBalls()
    {
        return ballCount >= 50;
    }

    public int GetBallCount()
    {
        return ballCount;
    } 


}
