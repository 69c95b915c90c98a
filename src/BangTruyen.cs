/*
 * Lays copies of the ball prefab around this object's box collider in a stadium-shaped loop: a
 * straight row along the top and bottom edges, and a half circle around each end point. Awake
 * measures the box, works out how many balls each side needs and places the two end points. Start
 * then builds the four sides and enables the balls' MoveRoundShape components. Every ball gets the
 * same end points, speeds and direction. ChangeDirectMove later flips that direction on all of
 * them and on the optional collider.
 */
using System.Collections.Generic;
using UnityEngine;


public class BangTruyen : MonoBehaviour
{

    public GameObject ball;
    /// <summary>
    /// Half the spacing between neighbouring balls, because centres are placed 2 * ballRadius
    /// apart.
    /// </summary>
    public float ballRadius = 0.04f;
    public Transform leftPoint;
    public Transform rightPoint;
    /// <summary>
    /// World size of the box collider, read once in Awake before the collider is disabled.
    /// </summary>
    private Vector2 bound;
    public int topBallNumber;
    public int bottomBallNumber;
    public int leftBallNumber;
    public int rightBallNumber;
    private Transform topGroup;
    private Transform rightGroup;
    private Transform bottomGroup;
    private Transform leftGroup;
    /// <summary>
    /// Filled in creation order: top, right, bottom, left.
    /// </summary>
    public List<MoveRoundShape> balls = new List<MoveRoundShape>();
    /// <summary>
    /// A sign that ChangeDirectMove negates, so it stays 1 or -1 if it starts as either.
    /// </summary>
    public int moveDirect = 1;
    public float SpeedRotation = 9.9f;
    public float speedMove = 0.015f;
    public ColliderBangtruyen colliderBangTruyen;
    private void Awake()

    {
        bound = GetComponent<BoxCollider2D>().bounds.size;
        // For example, bound.x = 1 and ballRadius = 0.04 give (1.08 / 0.08) = 13.5, which
        // truncates to 13, plus one for 14 balls per long side.
        bottomBallNumber = topBallNumber = (int)((bound.x + 2 * ballRadius) / (2 * ballRadius)) + 1;
        // For example, bound.y = 0.4 gives 0.48 / 0.08 = 6 balls on each curved end.
        leftBallNumber = rightBallNumber = (int)((bound.y + 2 * ballRadius) / (2 * ballRadius));
        // The end points sit at the middle of the box's left and right edges and are the centres
        // of the two half circles.
        leftPoint.position = new Vector2(transform.position.x - bound.x / 2, transform.position.y);
        rightPoint.position = new Vector2(transform.position.x + bound.x / 2, transform.position.y);
        topGroup = transform.Find("Top");
        bottomGroup = transform.Find("Bottom");
        leftGroup = transform.Find("Left");
        rightGroup = transform.Find("Right");
        if (colliderBangTruyen != null)
        {
            colliderBangTruyen.speedMove = speedMove;
            colliderBangTruyen.directMove = moveDirect;
        }
        // The box is only used for its size, so it is turned off once measured.
        GetComponent<BoxCollider2D>().enabled = false;
    }
    void Start()
    {

        AddTopBall();
        AddRightBall();
        AddBottomBall();
        AddLeftBall();
        if (balls.Count > 0)
        {
            for (int i = 0; i < balls.Count; i++)
            {
                // Balls are created with MoveRoundShape disabled and are only enabled here, once
                // every ball exists and has its settings.
                balls[i].enabled = true;
            }
        }

    }

    private void AddTopBall()
    {
        int i = 0;
        while (i < topBallNumber)
        {
            // Steps right from the left end point, with each centre one radius above the top edge
            // so the ball rests on it.
            Vector2 pos = new Vector2(leftPoint.position.x + i * 2 * ballRadius, leftPoint.position.y + bound.y / 2 + ballRadius);
            GameObject ballInstance = Instantiate(ball, pos, Quaternion.identity);
            ballInstance.GetComponent<MoveRoundShape>().directMove = moveDirect;
            ballInstance.GetComponent<MoveRoundShape>().leftPoint = leftPoint;
            ballInstance.GetComponent<MoveRoundShape>().rightPoint = rightPoint;
            ballInstance.GetComponent<MoveRoundShape>().speedMove = speedMove;
            ballInstance.GetComponent<MoveRoundShape>().SpeedRotation = SpeedRotation;
            ballInstance.GetComponent<MoveRoundShape>().enabled = false;

            ballInstance.transform.SetParent(topGroup);
            ballInstance.transform.localScale = new Vector3(1, 1, 1);
            balls.Add(ballInstance.GetComponent<MoveRoundShape>());
            i++;
            // The check runs after the ball has been added, so the ball that overshoots is kept
            // but moved back onto the right end point. With 14 balls 0.08 apart over a width of 1,
            // the last one lands at 1.04 and is pulled back to 1.
            if (pos.x > rightPoint.position.x)
            {


                pos.x = rightPoint.position.x;
                ballInstance.transform.position = pos;
                break;
            }
        }
    }


    private void AddBottomBall()
    {
        int i = 0;
        while (i < bottomBallNumber)
        {
            // Mirrors the top row: steps left from the right end point, one radius below the
            // bottom edge.
            Vector2 pos = new Vector2(rightPoint.position.x - i * 2 * ballRadius, rightPoint.position.y - bound.y / 2 - ballRadius);
            GameObject ballInstance = Instantiate(ball, pos, Quaternion.identity);
            ballInstance.GetComponent<MoveRoundShape>().directMove = moveDirect;
            ballInstance.GetComponent<MoveRoundShape>().leftPoint = leftPoint;
            ballInstance.GetComponent<MoveRoundShape>().rightPoint = rightPoint;
            ballInstance.GetComponent<MoveRoundShape>().speedMove = speedMove;
            ballInstance.GetComponent<MoveRoundShape>().SpeedRotation = SpeedRotation;
            ballInstance.GetComponent<MoveRoundShape>().enabled = false;

            ballInstance.transform.SetParent(bottomGroup);
            ballInstance.transform.localScale = new Vector3(1, 1, 1);
            balls.Add(ballInstance.GetComponent<MoveRoundShape>());
            i++;
            if (pos.x < leftPoint.position.x)
            {

                pos.x = leftPoint.position.x;
                ballInstance.transform.position = pos;
                break;
            }

        }
    }


    private void AddLeftBall()
    {
        int i = 0;
        while (i < leftBallNumber)
        {
            // Incrementing first makes the angles run from 1 to n steps, so no ball sits on the 0
            // or 180 degree points that the straight rows already cover.
            i++;
            Vector2 pos = new Vector2(leftPoint.position.x, leftPoint.position.y - bound.y / 2 - ballRadius);
            GameObject ballInstance = Instantiate(ball, pos, Quaternion.identity);
            ballInstance.GetComponent<MoveRoundShape>().directMove = moveDirect;
            ballInstance.GetComponent<MoveRoundShape>().leftPoint = leftPoint;
            ballInstance.GetComponent<MoveRoundShape>().rightPoint = rightPoint;
            ballInstance.GetComponent<MoveRoundShape>().speedMove = speedMove;
            ballInstance.GetComponent<MoveRoundShape>().SpeedRotation = SpeedRotation;
            // Starts directly below the left end point and turns clockwise about it, sweeping the
            // left half circle. For 6 balls, the step is 180 / 7, about 25.7 degrees.
            ballInstance.transform.RotateAround(leftPoint.position, -Vector3.forward, 180f / (leftBallNumber + 1) * i);
            ballInstance.GetComponent<MoveRoundShape>().enabled = false;
            ballInstance.transform.SetParent(leftGroup);
            // After SetParent, scale is reset to one so each ball takes on its group's scale.
            ballInstance.transform.localScale = new Vector3(1, 1, 1);
            balls.Add(ballInstance.GetComponent<MoveRoundShape>());
        }
    }

    private void AddRightBall()
    {
        int i = 0;
        while (i < rightBallNumber)
        {
            i++;
            // Starts directly above the right end point and turns clockwise, sweeping the right
            // half circle.
            Vector2 pos = new Vector2(rightPoint.position.x, rightPoint.position.y + bound.y / 2 + ballRadius);
            GameObject ballInstance = Instantiate(ball, pos, Quaternion.identity);
            ballInstance.GetComponent<MoveRoundShape>().directMove = moveDirect;
            ballInstance.GetComponent<MoveRoundShape>().leftPoint = leftPoint;
            ballInstance.GetComponent<MoveRoundShape>().rightPoint = rightPoint;
            ballInstance.GetComponent<MoveRoundShape>().speedMove = speedMove;
            ballInstance.GetComponent<MoveRoundShape>().SpeedRotation = SpeedRotation;
            ballInstance.transform.RotateAround(rightPoint.position, -Vector3.forward, 180f / (rightBallNumber + 1) * i);
            ballInstance.GetComponent<MoveRoundShape>().enabled = false;
            ballInstance.transform.SetParent(rightGroup);
            ballInstance.transform.localScale = new Vector3(1, 1, 1);
            balls.Add(ballInstance.GetComponent<MoveRoundShape>());
        }
    }

    /// <summary>
    /// Reverses the direction and pushes the new value to the collider and every ball, so they keep
    /// moving the same way.
    /// </summary>
    public void ChangeDirectMove()
    {
        moveDirect = -moveDirect;
        if (colliderBangTruyen != null)
        {
            colliderBangTruyen.directMove = moveDirect;
        }
        if (balls.Count > 0)
        {
            for (int i = 0; i < balls.Count; i++)
            {
                balls[i].directMove = moveDirect;
            }
        }

    }

}
