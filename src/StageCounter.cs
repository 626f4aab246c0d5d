using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage number for one world, shown while the selected level lies between visibilityMin and
/// visibilityMax inclusive.
/// </summary>
public class StageCounter : MonoBehaviour
{
    public GameObject numberSpriteGO;
    public List<Sprite> numberSprites;

    public int levelNumber; //numer levelu na danym swiecie
    public int worldNumber; //numer swiata

    public int visibilityMin; //minimalny numer wszedzie
    public int visibilityMax; //maksymalny numer
    public int numberOfStagesInWorld;

    public bool visible = false;

    SpriteRenderer spriteRen;
    PlayerLvlSelectController plLvlSelController;
    ScrollRectScript scrollRectScript;
    Animator anim;

	// Use this for initialization
	void Awake ()
    {
        spriteRen = numberSpriteGO.GetComponent<SpriteRenderer>();
        plLvlSelController = FindObjectOfType<PlayerLvlSelectController>();
        anim = GetComponent<Animator>();
        scrollRectScript = FindObjectOfType<ScrollRectScript>();
    }

    void Start()
    {
        plLvlSelController.selectLevelEvent += ChangeNumber;

        if (plLvlSelController.selectedLvl >= visibilityMin && plLvlSelController.selectedLvl <= visibilityMax)
        {
            // If the selected level is in this world's range, the scroll view jumps to this
            // world's snap position. snapPositions is indexed by worldNumber.
            scrollRectScript.transform.position = scrollRectScript.snapPositions[worldNumber];
        }
    }

    void ChangeNumber()
    {
        if (plLvlSelController.selectedLvl >= visibilityMin && plLvlSelController.selectedLvl <= visibilityMax)
        {
            visible = true;
            OnVisible();
        }
        else
        {
            visible = false;
            OnInvisible();
        }

        if (visible)
        {
            // The result equals selectedLvl minus visibilityMin. The sprite index is one higher,
            // so with visibilityMin 12 and level 14 the sprite is numberSprites[3]. The list
            // therefore needs visibilityMax − visibilityMin + 2 entries.
            for (int s = visibilityMin; s < visibilityMax + 1; s++)
            {
                if (plLvlSelController.selectedLvl == s)
                {
                    levelNumber = s - visibilityMin;
                }
            }
            spriteRen.sprite = numberSprites[levelNumber + 1];
        }
    }

    void OnVisible()
    {
        // The object is activated before the trigger, since an inactive object's animator does not
        // run. A pending hide from a selection that just left this world is dropped.
        CancelInvoke("HideGO");
        gameObject.SetActive(true);
        anim.SetTrigger("Show");
    }

    void OnInvisible()
    {
        anim.SetTrigger("Hide");
        // The 0.3 s delay lets the Hide animation play before the object is deactivated.
        Invoke("HideGO", 0.3f);
    }

    void HideGO()
    {
        gameObject.SetActive(false);
    }
}
