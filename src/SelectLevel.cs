/*
 * Drives one level marker on the level-select map. Awake hooks it to MainMenu's events. When level
 * select opens, the marker refreshes its flag and key bar and may set LevelSelectController.target
 * so the player walks toward it. When a level starts, the matching marker records itself as the
 * last completed stage. A tap that is not a drag either sets the move target for an unlocked level
 * or points the info hand at a lock. All persistent state goes through SavingScript, indexed by
 * levelNumber.
 */
using System.Collections;
using UnityEngine;

public class SelectLevel : MonoBehaviour
{
    LevelSelectController lvlSelController;
    PlayerLvlSelectController playerLvlSelController;
    ScrollRectScript scrollRectScript;
    SavingScript savingScript;
    MainMenu mainMenu;

    public int levelNumber;
    /// <summary>
    /// Waypoint sent to LevelSelectController as the move target; RunPlayerToLastCompletedStage
    /// also uses the offsets -1 and +2 from it.
    /// </summary>
    public int wayPointNumber;
    public bool locked;

    public GameObject flagSprite;
    public GameObject sparkle;
    public GameObject keyCountBar;
    Animator flagAnim;

    Vector2 spPos1;
    Vector2 spPos2;
    Vector2 spPos3;

    Sprite bar_1, bar_2, bar_3;
    SpriteRenderer keyCountBarSpriteRenderer;

    LockWindow lockWindow;

    GameObject infoHand;

    /// <summary>
    /// Set again on every press and cleared on release if the pointer moved too far, so a scroll
    /// drag does not select a level.
    /// </summary>
    bool canSelect = true;
    Vector2 tapStartPos, tapEndPos;

	// Use this for initialization
	void Awake () {
        lvlSelController = FindObjectOfType<LevelSelectController>();
        playerLvlSelController = FindObjectOfType<PlayerLvlSelectController>();
        mainMenu = FindObjectOfType<MainMenu>();
        scrollRectScript = FindObjectOfType<ScrollRectScript>();
        lockWindow = FindObjectOfType<LockWindow>();

        if (flagSprite != null)
            flagAnim = flagSprite.GetComponent<Animator>();

        savingScript = FindObjectOfType<SavingScript>();

        if (keyCountBar != null)
            keyCountBarSpriteRenderer = keyCountBar.GetComponent<SpriteRenderer>();

        bar_1 = Resources.Load<Sprite>("keyCountBar_1");
        bar_2 = Resources.Load<Sprite>("keyCountBar_2");
        bar_3 = Resources.Load<Sprite>("keyCountBar_3");

        // ChangeFlagAnim runs before RunPlayerToLastCompletedStage on the same event because it
        // was subscribed first; if no MainMenu is found these lines throw.
        mainMenu.openLevelSelectEvent += ChangeFlagAnim;

        mainMenu.startLevelEvent += ChangeTargetParameters;
        mainMenu.openLevelSelectEvent += RunPlayerToLastCompletedStage;

        infoHand = GameObject.FindWithTag("InfoHand");
    }

    void ChangeFlagAnim()
    {
        // Only levels whose saved state is 1 get a flag. The celebration plays once per level
        // because flagAnimState is set to 1 and saved at once; on later openings the flag goes
        // straight to its unlocked trigger.
        if (savingScript.levelsState[levelNumber] == 1)
        {
            if (savingScript.lastCompletedStage == levelNumber && savingScript.flagAnimState[levelNumber] == 0)
            {
                // Started by name, so renaming FlagAnimControl breaks this call.
                StartCoroutine("FlagAnimControl");
                savingScript.flagAnimState[levelNumber] = 1;
                savingScript.Save();
            }
            else
            {
                if (flagSprite != null)
                {
                    flagSprite.SetActive(true);
                    flagAnim.SetTrigger("unlocked");
                }
            }
        }

        if (keyCountBar != null)
            KeyCountBarControl();
    }

    void OnMouseDown()
    {
        tapStartPos = Input.mousePosition;
        canSelect = true;
    }

    void OnMouseUp()
    {
        tapEndPos = Input.mousePosition;
        // Screen.width / 40 is integer division: on a 1080-pixel-wide screen a tap may drift up to
        // 27 pixels before it counts as a drag.
        if (Vector2.Distance(tapStartPos, tapEndPos) > Screen.width / 40)
            canSelect = false;

        // Taps are ignored while the lock window or the unlimited panel is open, so they do not
        // move the player through those overlays.
        if (!locked && canSelect && !lockWindow.windowOpened && !mainMenu.unlimitedPanelOpen)
        {
            lvlSelController.target = wayPointNumber;
            lvlSelController.instantMovement = false;
        }

        if (locked && canSelect && !lockWindow.windowOpened && !mainMenu.unlimitedPanelOpen)
        {
            // Each range of level numbers maps to one lock object; for example, level 14 falls in
            // 12–16 and uses "Lock (1)". The info hand is placed 20 units below that lock in local
            // space. Levels 1 to 5 and numbers above 48 show no hand.
            if (levelNumber >= 1 && levelNumber <= 5)
            {

            }
            else if (levelNumber >= 6 && levelNumber <= 11)
            {
                Vector2 lockPos = GameObject.Find("Lock (0)").transform.localPosition;
                infoHand.transform.localPosition = new Vector2(lockPos.x, lockPos.y - 20);
                infoHand.SetActive(true);
            }
            else if (levelNumber >= 12 && levelNumber <= 16)
            {
                Vector2 lockPos = GameObject.Find("Lock (1)").transform.localPosition;
                infoHand.transform.localPosition = new Vector2(lockPos.x, lockPos.y - 20);
                infoHand.SetActive(true);
            }
            else if (levelNumber >= 17 && levelNumber <= 22)
            {
                Vector2 lockPos = GameObject.Find("Lock (2)").transform.localPosition;
                infoHand.transform.localPosition = new Vector2(lockPos.x, lockPos.y - 20);
                infoHand.SetActive(true);
            }
            else if (levelNumber >= 23 && levelNumber <= 27)
            {
                Vector2 lockPos = GameObject.Find("Lock (3)").transform.localPosition;
                infoHand.transform.localPosition = new Vector2(lockPos.x, lockPos.y - 20);
                infoHand.SetActive(true);
            }
            else if (levelNumber >= 28 && levelNumber <= 32)
            {
                Vector2 lockPos = GameObject.Find("Lock (4)").transform.localPosition;
                infoHand.transform.localPosition = new Vector2(lockPos.x, lockPos.y - 20);
                infoHand.SetActive(true);
            }
            else if (levelNumber >= 33 && levelNumber <= 38)
            {
                Vector2 lockPos = GameObject.Find("Lock (5)").transform.localPosition;
                infoHand.transform.localPosition = new Vector2(lockPos.x, lockPos.y - 20);
                infoHand.SetActive(true);
            }
            else if (levelNumber >= 39 && levelNumber <= 43)
            {
                Vector2 lockPos = GameObject.Find("Lock (6)").transform.localPosition;
                infoHand.transform.localPosition = new Vector2(lockPos.x, lockPos.y - 20);
                infoHand.SetActive(true);
            }
            else if (levelNumber >= 44 && levelNumber <= 48)
            {
                Vector2 lockPos = GameObject.Find("Lock (7)").transform.localPosition;
                infoHand.transform.localPosition = new Vector2(lockPos.x, lockPos.y - 20);
                infoHand.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows the bar sprite for the level's saved key count of 1 to 3 and hides the bar at 0; any
    /// other value leaves the bar as it was.
    /// </summary>
    void KeyCountBarControl()
    {
        switch (savingScript.keys[levelNumber])
        {
            case 0:
                keyCountBar.SetActive(false);
                break;

            case 1:
                keyCountBar.SetActive(true);
                keyCountBarSpriteRenderer.sprite = bar_1;
                break;

            case 2:
                keyCountBar.SetActive(true);
                keyCountBarSpriteRenderer.sprite = bar_2;
                break;

            case 3:
                keyCountBar.SetActive(true);
                keyCountBarSpriteRenderer.sprite = bar_3;
                break;
        }
    }

    /// <summary>
    /// Celebration for a newly completed level. Music stops, the flag plays its unlock trigger,
    /// then up to three sparkles appear 0.6 s apart, each with the flag explosion sound, and music
    /// restarts. With both flag and sparkle set it lasts 0.5 + 0.6 + 0.6 + 0.6 + 0.6 = 2.9 s.
    /// </summary>
    IEnumerator FlagAnimControl()
    {
        SoundManager.instance.StopMusic();

        // Offsets from the marker's local position. After each sparkle is parented to the marker,
        // its localPosition is set to the same offset, which gives its final place.
        spPos1 = new Vector2(transform.localPosition.x - 9, transform.localPosition.y + 8);
        spPos2 = new Vector2(transform.localPosition.x + 2, transform.localPosition.y + 13);
        spPos3 = new Vector2(transform.localPosition.x + 8, transform.localPosition.y + 6);

        yield return new WaitForSeconds(0.5f);

        if (flagSprite != null)
        {
            flagSprite.SetActive(true);
            flagAnim.SetTrigger("unlock");
            yield return new WaitForSeconds(0.6f);
        }

        if (sparkle != null)
        {
            GameObject spark = Instantiate(sparkle, spPos1, Quaternion.identity);
            spark.transform.parent = transform;
            spark.transform.localPosition = new Vector2(-9, 8);
            SoundManager.instance.PlaySingle(SoundManager.instance.explosion_flag, SoundManager.instance.otherSource);
        }

        if (keyCountBar != null)
            KeyCountBarControl();

        yield return new WaitForSeconds(0.6f);

        if (sparkle != null)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.explosion_flag, SoundManager.instance.otherSource);
            GameObject spark2 = Instantiate(sparkle, spPos2, Quaternion.identity);
            spark2.transform.parent = transform;
            spark2.transform.localPosition = new Vector2(2, 13);

            yield return new WaitForSeconds(0.6f);
        }

        if (sparkle != null)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.explosion_flag, SoundManager.instance.otherSource);
            GameObject spark3 = Instantiate(sparkle, spPos3, Quaternion.identity);
            spark3.transform.parent = transform;
            spark3.transform.localPosition = new Vector2(8, 6);
        }

        yield return new WaitForSeconds(0.6f);
        SoundManager.instance.StartMusic();
    }

    /// <summary>
    /// Chooses where the player walks when level select opens. For a later level whose predecessor
    /// is the last completed stage, the target is this waypoint if it is unlocked, otherwise the
    /// one before it; for example, level 5, last stage 4, waypoint 10 and locked gives target 9.
    /// Level 1 or lower targets two waypoints ahead when it is itself the last completed stage.
    /// </summary>
    void RunPlayerToLastCompletedStage()
    {
        if (levelNumber > 1)
        {
            if (savingScript.lastCompletedStage == levelNumber - 1)
            {
                if (!locked)
                    lvlSelController.target = wayPointNumber;
                else
                    lvlSelController.target = wayPointNumber - 1;
            }
        }
        else if (savingScript.lastCompletedStage == levelNumber)
            lvlSelController.target = wayPointNumber + 2;
    }

    /// <summary>
    /// Every marker receives startLevelEvent, and only the one whose levelNumber matches records
    /// its level and waypoint. Nothing is saved here.
    /// </summary>
    void ChangeTargetParameters(int lvlNumber)
    {
        if (levelNumber == lvlNumber)
        {
            savingScript.lastCompletedWayPoint = wayPointNumber;
            savingScript.lastCompletedStage = levelNumber;
        }
    }
}
