/*
 * Handles the settings screen: sound and music toggles, the reset-progress panel and external link
 * buttons. The toggle flags mirror SavingScript's soundON and musicON, where 1 means on. Each
 * toggle writes the new value back and saves at once. SoundManager reads the same flags, so a
 * change takes effect on the next sound played.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsUI : MonoBehaviour
{
    public GameObject soundToggle;
    public GameObject musicToggle;
    public GameObject resetPanel;
    public GameObject transparentZoomingCircle;
    private Image soundToggleImage, musicToggleImage;

    public Sprite toggleSpriteON, toggleSpriteOFF;

    private Animator resetPanelAnim;
    private ZoomingCircleController zoomingCircleController;

    public bool soundsActive = true;
	public bool musicActive = true;

    public UnityEngine.UI.Text versionTxt;

    void Awake()
    {
        soundToggleImage = soundToggle.GetComponent<Image>();
        musicToggleImage = musicToggle.GetComponent<Image>();
        resetPanelAnim = resetPanel.GetComponent<Animator>();
        zoomingCircleController = transparentZoomingCircle.GetComponent<ZoomingCircleController>();
        // Shows the application version from the player settings, prefixed with "V ".
        versionTxt.text = "V " + Application.version;
    }

    void Start()
    {
        // Any stored value other than 1 counts as off.
        soundsActive = SavingScript.instance.soundON == 1;
        musicActive = SavingScript.instance.musicON == 1;
        soundToggleImage.sprite = soundsActive ? toggleSpriteON : toggleSpriteOFF;
        musicToggleImage.sprite = musicActive ? toggleSpriteON : toggleSpriteOFF;
    }

    public void ToggleSound()
    {
        soundsActive = !soundsActive;
        // This click goes through PlaySingle, which checks soundON before it is updated below, so
        // switching sound off still clicks and switching it on does not.
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);

        if (soundsActive)
        {
            soundToggleImage.sprite = toggleSpriteON;
            SavingScript.instance.soundON = 1;
        }
        else
        {
            soundToggleImage.sprite = toggleSpriteOFF;
            SavingScript.instance.soundON = 0;
        }
        SavingScript.instance.Save();
    }

    public void ToggleMusic()
    {
        musicActive = !musicActive;
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);

        if (musicActive)
        {
			musicToggleImage.sprite = toggleSpriteON;
			SavingScript.instance.musicON = 1;
            // StartMusic checks musicON, so it has to be set to 1 first.
            SoundManager.instance.StartMusic();
        }
		else
        {
            musicToggleImage.sprite = toggleSpriteOFF;
            SavingScript.instance.musicON = 0;
			SoundManager.instance.StopMusic();
        }
        SavingScript.instance.Save();
    }

    public void OpenResetPanel()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);
        // Drops a deactivation still pending from CloseResetPanel, so reopening within 0.42 s does
        // not hide the panel again.
        CancelInvoke("UnactiveResetPanel");
        resetPanel.SetActive(true);
        transparentZoomingCircle.SetActive(true);
        zoomingCircleController.Close();
    }

    public void CloseResetPanel()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);
        resetPanelAnim.SetTrigger("Close");
        // The panel is deactivated only after 0.42 s so its Close animation can play; the zooming
        // circle opens at the same time.
        Invoke("UnactiveResetPanel", 0.42f);
        zoomingCircleController.Open();
    }

    void UnactiveResetPanel()
    {
        resetPanel.SetActive(false);
    }

    public void ResetProgress()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);
        // Wipes every PlayerPrefs key, not only SavingScript's data, so the start counter read at
        // launch also returns to 0. SavingScript.Load then reads from the emptied store before
        // scene 0 loads.
        PlayerPrefs.DeleteAll();
        SoundManager.instance.StopMusic();

        SavingScript.instance.Load();
        SavingScript.instance.startMenuFromMap = false;
        SceneManager.LoadScene(0);
    }

    public void Mail()
    {       
        // Each link button opens an external address through the operating system and plays the
        // click.
        Application.OpenURL("mailto:contact@studio.example");
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);
    }

    public void TwitterAZ()
    {
        Application.OpenURL("http://twitter.com/ExampleDeveloper");
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);
    }

    public void MailMB()
    {
        Application.OpenURL("mailto:composer@mail.example");
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);
    }

    public void VimeoMB()
    {
        Application.OpenURL("https://vimeo.com/examplecomposer");
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);
    }

    public void MoreButton()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);
    }
}
