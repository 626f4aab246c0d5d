/*
 * Finishes a level when the player raises its portal collision event. Every enabled portal
 * subscribes to that event, so one event reaches all of them. The handler closes the portal, marks
 * the level complete in the shared save data, writes it through PlayerPrefs, and schedules the end
 * panel and the player's stop.
 */
using UnityEngine;

public class PortalController : MonoBehaviour
{
    Animator anim;
    PlayerController playerController;
    SavingScript savingScript;
    UI ui;

    public int sceneNumber;

    void Awake()
    {
        anim = GetComponent<Animator>();
        playerController = FindObjectOfType<PlayerController>();
        savingScript = FindObjectOfType<SavingScript>();
        ui = FindObjectOfType<UI>();
    }

    void OnEnable()
    {
        // OnEnable runs after Awake on the same object, so playerController has already been found
        // here.
        playerController.portalCollisionEvent += LvLCompleted;
    }

    void LvLCompleted()
    {
        if (anim != null)
        {
            anim.SetTrigger("Close");
        }

        playerController.lvlCompleted = true;
        // sceneNumber indexes the 55-entry levelsState list, so it must lie between 0 and 54.
        savingScript.levelsState[sceneNumber] = 1;
        savingScript.Save();
        // Invoke calls the method by name after a delay: the panel appears after 1 second and
        // movement stops after 2.
        ui.Invoke("ShowEndLevelPanel", 1f);
        playerController.Invoke("StopMovement", 2f);

        // Only the scene numbers checked below report an achievement; any other scene completes
        // without one.
        if (sceneNumber == 1)
        {
            AchivementsManager.instance.ReportAchievement("ACHIEVEMENT_ID_1");
        }
        else if (sceneNumber == 11)
        {
            AchivementsManager.instance.ReportAchievement("ACHIEVEMENT_ID_2");
        }
        else if (sceneNumber == 22)
        {
            AchivementsManager.instance.ReportAchievement("ACHIEVEMENT_ID_3");
        }
        else if (sceneNumber == 32)
        {
            AchivementsManager.instance.ReportAchievement("ACHIEVEMENT_ID_2");
        }
        else if (sceneNumber == 43)
        {
            AchivementsManager.instance.ReportAchievement("ACHIEVEMENT_ID_4");
        }
    }

    /// <summary>
    /// Unsubscribes so a disabled portal no longer reacts to the player's portal event; OnEnable
    /// subscribes again.
    /// </summary>
    private void OnDisable()
    {
        playerController.portalCollisionEvent -= LvLCompleted;
    }
}
