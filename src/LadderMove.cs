/*
 * Scrolls a column of ladder pieces endlessly. Every frame each piece moves by stepMove. A piece
 * that crosses the limit it is heading toward jumps to one spacing behind the trailing piece,
 * which objectCheck tracks. Start must run first and needs at least two elements, each with a
 * SpriteRenderer and a Collider2D.
 */
using UnityEngine;

public class LadderMove : MonoBehaviour
{
    public GameObject[] ladderElements;
    public bool moveUp;
    private Vector3 moveStep;
    private Vector3 wrapPosition;
    public Transform topLimit;
    public Transform bottomLimit;
    public float stepMove = .01f;
    private GameObject objectCheck;
    public Vector3 distance;
    // Start is called before the first frame update
    void Start()
    {
        // moveStep is fixed here, so changing stepMove after Start has no effect.
        moveStep = new Vector3(0, stepMove, 0);
        if(!moveUp)
        {
            objectCheck = ladderElements[0];
        }
        else
        {
            objectCheck = ladderElements[ladderElements.Length - 1];
        }
        // Spacing comes from the first two pieces only. Example: pieces at y = 3, 2, 1 give
        // distance (0, 1, 0). Moving down, element 0 at y 3 trails, so a piece reaching
        // bottomLimit is placed at about y 4, directly above it.
        distance = new Vector3(0, ladderElements[0].transform.position.y -  ladderElements[1].transform.position.y, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // wrapPosition is computed once per frame from the trailing piece, before any piece moves
        // this frame.
        if(!moveUp)
        {
            wrapPosition = objectCheck.transform.position + distance;
        }
        else
        {
            wrapPosition = objectCheck.transform.position - distance;
        }
        
        for(int i = 0; i < ladderElements.Length; i++)
        {
           
            if(moveUp)
            {
                ladderElements[i].transform.position = ladderElements[i].transform.position + moveStep;
                if (ladderElements[i].transform.position.y >= topLimit.position.y)
                {
                    ladderElements[i].transform.position = wrapPosition;
                    // The wrapped piece becomes the new trailing piece, so the next piece to wrap
                    // lines up behind it.
                    objectCheck = ladderElements[i];
                }
                // A piece past the limit it is moving away from is hidden and made non-solid.
                // Every other piece has both components switched back on every frame.
                if (ladderElements[i].transform.position.y <= bottomLimit.position.y)
                {
                    ladderElements[i].GetComponent<SpriteRenderer>().enabled = false;
                    ladderElements[i].GetComponent<Collider2D>().enabled = false;
                }
                else
                {
                    ladderElements[i].GetComponent<SpriteRenderer>().enabled = true;
                    ladderElements[i].GetComponent<Collider2D>().enabled = true;
                }
            }
            else
            {
                ladderElements[i].transform.position = ladderElements[i].transform.position - moveStep;
                if (ladderElements[i].transform.position.y <= bottomLimit.position.y)
                {
                    ladderElements[i].transform.position = wrapPosition;
                    objectCheck = ladderElements[i];
                }
                if (ladderElements[i].transform.position.y >= topLimit.position.y)
                {
                    ladderElements[i].GetComponent<SpriteRenderer>().enabled = false;
                    ladderElements[i].GetComponent<Collider2D>().enabled = false;
                }
                else
                {
                    ladderElements[i].GetComponent<SpriteRenderer>().enabled = true;
                    ladderElements[i].GetComponent<Collider2D>().enabled = true;
                }
            }
            
        }
    }
}
