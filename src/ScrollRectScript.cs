/*
 * Drives a horizontally dragged level-select panel that settles on one of several snap positions.
 * While the mouse or finger is held, the panel follows the pointer inside the offset limits and
 * picks a neighbouring snap target once it moves far enough. After release it eases toward that
 * target each frame. Opening level select jumps the target to the page holding the player's next
 * stage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectScript : MonoBehaviour
{
    Vector3 panelStartPoint;

    public float panelOffsetLEFT;
    public float panelOffsetRIGHT;

    public float snapDistance;
    public bool panelMoving;

    Vector2 lastPanelPosition;
    public Vector2 snapPosition;

    public List<Vector2> snapPositions;

    public float speed;
    public float snapSpeed;

    Vector2 newTouchPosition;

    int currentSnapPosition;

    SavingScript savingScript;
    MainMenu mainMenu;
    LockWindow lockWindow;

    void Awake()
    {
        savingScript = FindObjectOfType<SavingScript>();
        mainMenu = FindObjectOfType<MainMenu>();
        lockWindow = FindObjectOfType<LockWindow>();
        // Subscribes so that each time the menu raises openLevelSelectEvent, the snap target moves
        // to the player's progress.
        mainMenu.openLevelSelectEvent += MovePanelToPlayer;
    }

    void Update()
    {
        // While the lock window or the unlimited panel is open, dragging and snapping both stop
        // and the panel stays where it is.
        if (!lockWindow.windowOpened && !mainMenu.unlimitedPanelOpen)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Both points start at the press so the first drag frame moves by zero.
                panelStartPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                lastPanelPosition = panelStartPoint;
            }

            if (Input.GetMouseButton(0) && panelMoving == false)
            {
                panelMoving = true;
            }

            if (panelMoving == true)
            {
                // Dragging moves the panel only while its x lies strictly between panelOffsetRIGHT
                // and panelOffsetLEFT.
                if (transform.position.x < panelOffsetLEFT)
                {
                    if (transform.position.x > panelOffsetRIGHT)
                    {
                        newTouchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        // The panel follows the pointer's horizontal motion scaled by 2 times
                        // orthographicSize over dpi; for example, a 1-unit move at 320 dpi with
                        // size 5 shifts it 0.03125 units.
                        transform.position -= transform.TransformDirection((new Vector2(lastPanelPosition.x, transform.position.y) - new Vector2(newTouchPosition.x, transform.position.y)) * 2.0f / Screen.dpi * Camera.main.orthographicSize);

                        lastPanelPosition = newTouchPosition;
                    }
                }

                // bounds is the world point of the top-right screen corner, so the switch
                // threshold bounds.x / 40 follows the screen size; with bounds.x = 8 the threshold
                // is 0.2 units.
                Vector2 bounds = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));

                // Dragging left past the threshold targets the next position and dragging right
                // targets the previous one; the index checks keep the target inside the list.
                if (transform.position.x < snapPositions[currentSnapPosition].x - bounds.x / 40 && currentSnapPosition < snapPositions.Count -1)
                {
                    snapPosition = snapPositions[currentSnapPosition + 1];
                }
                else if (transform.position.x > snapPositions[currentSnapPosition].x + bounds.x / 40 && currentSnapPosition > 0)
                {
                    snapPosition = snapPositions[currentSnapPosition - 1];
                }
            }
            else
            {
                SnapToPosition();
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Clearing the flag lets the next frame fall through to SnapToPosition.
                panelMoving = false;           
            }
        }
    }

    /// <summary>
    /// Sets currentSnapPosition to the last index whose x lies within 155 units of the panel, then
    /// eases the panel toward snapPosition.
    /// </summary>
    void SnapToPosition()
    {
        for (int i = 0; i < snapPositions.Count; i++)
        {
            if (transform.position.x <= snapPositions[i].x + 155f)
            {
                if (transform.position.x >= snapPositions[i].x - 155f)
                {
                    if (currentSnapPosition != i)
                    {
                        currentSnapPosition = i;
                    }
                }
            }
        }

        // Each frame covers the fraction snapSpeed times deltaTime of the remaining distance; for
        // example, snapSpeed 10 at 0.016 seconds moves 16 percent.
        transform.position = Vector2.Lerp(transform.position, snapPosition, snapSpeed * Time.deltaTime);
    }

    Vector2 getWorldPoint(Vector2 screenPoint)
    {
        RaycastHit hit;

        Physics.Raycast(Camera.main.ScreenPointToRay(screenPoint), out hit);

        return hit.point;
    }

    public void MovePanelToPlayer()
    {
        // The next stage is the one after the last completed stage; for example,
        // lastCompletedStage 7 gives 8, which falls in 6 to 11 and selects snapPositions[1].
        // Values outside 1 to 54 leave snapPosition unchanged.
        int currentLvl = savingScript.lastCompletedStage + 1;

        if (currentLvl >= 1 && currentLvl <= 5)
        {
            snapPosition = snapPositions[0];
        }
        else if (currentLvl >= 6 && currentLvl <= 11)
        {
            snapPosition = snapPositions[1];
        }
        else if (currentLvl >= 12 && currentLvl <= 16)
        {
            snapPosition = snapPositions[2];
        }
        else if (currentLvl >= 17 && currentLvl <= 22)
        {
            snapPosition = snapPositions[3];
        }
        else if (currentLvl >= 23 && currentLvl <= 27)
        {
            snapPosition = snapPositions[4];
        }
        else if (currentLvl >= 28 && currentLvl <= 32)
        {
            snapPosition = snapPositions[5];
        }
        else if (currentLvl >= 33 && currentLvl <= 38)
        {
            snapPosition = snapPositions[6];
        }
        else if (currentLvl >= 39 && currentLvl <= 43)
        {
            snapPosition = snapPositions[7];
        }
        else if (currentLvl >= 44 && currentLvl <= 48)
        {
            snapPosition = snapPositions[8];
        }
        else if (currentLvl >= 49 && currentLvl <= 54)
        {
            snapPosition = snapPositions[9];
        }
    }
}
