/*
 * Holds a stock of balls and releases them one at a time from a spawn point after the player first
 * clicks during gameplay. Each frame Update advances a drop timer, and every droppingRate seconds
 * a ball is spawned under the shared BallsParent. Drops stop once droppedBallsCount reaches
 * ballCount, and a text label shows how many balls remain. The first drop notifies LevelManager,
 * which uses it to start a phase.
 */
using UnityEngine;
using TMPro;

public class BallsContainer : MonoBehaviour
{
    [Header(" Main Settings ")]
    [SerializeField] GameObject ballPrefab;
    [SerializeField] TextMeshPro ballCountText;
    [SerializeField] Transform ballsSpawnPosTransform;

    [Header(" Dropping Settings ")]
    [SerializeField] float droppingRate;
    [SerializeField] int ballCount;

    int droppedBallsCount;
    float droppingTimer;
    bool canDropBalls;

    // Start is called before the first frame update
    void Start()
    {
        UpdateBallCount();
    }

    // Update is called once per frame
    void Update()
    {
        TryDroppingBall();
        // The click only enables dropping and nothing resets the flag, so the container keeps
        // emptying after the first press.
        if(Input.GetMouseButtonDown(0) && JetSystems.UIManager.IsGame())
        {
            canDropBalls = true;
        }
    }

    void TryDroppingBall()
    {
        if(!canDropBalls)
        {
            return;
        }

        if(!StillHaveBalls())
        {
            return;
        }

        // With droppingRate 0.1, frame times build up until the timer reaches 0.1. One ball then
        // drops and the timer returns to zero, and the frame that drops adds no time.
        if(droppingTimer < droppingRate)
        {
            droppingTimer += Time.deltaTime;
            return;
        }
        DropBall();
        droppingTimer = 0;
    }

    void DropBall()
    {
        Instantiate(ballPrefab, ballsSpawnPosTransform.position, Quaternion.identity, BallsParent.instance.GetTransform());
        // Only the first ball this container drops triggers the notification.
        if(droppedBallsCount <= 0)
        {
            LevelManager.instance.OnFirstBallDropped();
        }
        droppedBallsCount++;
        UpdateBallCount();
    }

    void UpdateBallCount()
    {
        ballCountText.text = (ballCount - droppedBallsCount).ToString();
    }

    bool StillHaveBalls()
    {
        return droppedBallsCount < ballCount;
    }

    /// <summary>
    /// Replaces the stock but keeps droppedBallsCount, so the label shows the new total minus the
    /// balls already dropped.
    /// </summary>
    public void Configure(int ballCount)
    {
        this.ballCount = ballCount;
        UpdateBallCount();
    }

    public void DoubleBallsAmount()
    {
        ballCount *= 2;
        UpdateBallCount();
    }
}
