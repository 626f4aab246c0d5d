using UnityEngine;

/// <summary>
/// Menu and map buttons. Opening the map raises openLevelSelectEvent; starting a level raises
/// startLevelEvent with the selected level, saves, and loads that level.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public delegate void OpenLevelSelectDelegate();
    public OpenLevelSelectDelegate openLevelSelectEvent;

    public delegate void StartLevelDelegate(int level);
    public StartLevelDelegate startLevelEvent;

    public bool unlimitedPanelOpen;

    PlayerLvlSelectController playerLvlSelController;
    LoadingSceneController loadingSceneController;

    void Awake()
    {
        playerLvlSelController = FindObjectOfType<PlayerLvlSelectController>();
        loadingSceneController = FindObjectOfType<LoadingSceneController>();
    }

    void Start()
    {
        // Coming back from a level skips the menu and opens the map at once.
        if (SavingScript.instance.startMenuFromMap)
        {
            OpenLevelSelect();
        }
        else
        {
            SoundManager.instance.StartAnimMusic();
        }
    }

    public void OpenLevelSelect()
    {
        SoundManager.instance.StartMusic();

        if (openLevelSelectEvent != null)
        {
            openLevelSelectEvent();
        }
    }

    public void StartLevel()
    {
        int level = playerLvlSelController.selectedLvl;

        // Handlers record the started stage before the save, so it is stored with it.
        if (startLevelEvent != null)
        {
            startLevelEvent(level);
        }

        SavingScript.instance.Save();
        loadingSceneController.StartLoading(level);
    }
}
