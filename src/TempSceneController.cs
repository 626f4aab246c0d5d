/*
 * Counts game starts in the PlayerPrefs key "GameStartCount", then either loads scene 1 or shows
 * an ad panel once the stored count reaches 6.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class TempSceneController : MonoBehaviour
{
    private int gameStartCount;

    public GameObject adPanel;

	// Use this for initialization
	void Awake ()
    {
        gameStartCount = PlayerPrefs.GetInt("GameStartCount");
	}

    private void Start()
    {
        // GetInt gives 0 when the key is absent. Starts one to six save counts 1 to 6, so the
        // seventh start shows the panel, which stays until CloseAdPanel resets the count to 0.
        if (gameStartCount >= 6)
        {
            adPanel.SetActive(true);
            gameStartCount = gameStartCount + 1;

            GameAnalytics.NewDesignEvent("ReactorAdShowed", 1f);
        }
        else
        {
            gameStartCount = gameStartCount + 1;
            PlayerPrefs.SetInt("GameStartCount", gameStartCount);
            SceneManager.LoadScene(1);
        }
    }

    public void CloseAdPanel()
    {
        gameStartCount = 0;
        PlayerPrefs.SetInt("GameStartCount", gameStartCount);
        SceneManager.LoadScene(1);
    }

    public void ClickLink()
    {
        GameAnalytics.NewDesignEvent("ReactorAdClicked", 1f);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.reactor");
    }
}
