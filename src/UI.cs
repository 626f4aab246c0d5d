/*
 * Runs the level's UI: the game-over, continue, pause and end-level panels, the carrot and key
 * counters, and the unlimited-continue purchase panel. Panels are shown with SetActive plus an
 * Animator "Show" trigger. They are hidden with a "Hide" trigger and then deactivated by a delayed
 * Invoke that waits out the animation. Carrots gathered in the level stay in carrotsCollected
 * until Restart, BackToMap or NextLevel add them to savingScript and save before loading a scene.
 * A continue can be free with the unlimited privilege, paid in carrots or earned by a rewarded ad.
 * Each successful continue moves the player to the checkpoint, restarts music and raises
 * continueEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class UI : MonoBehaviour 
{
	/// <summary>
	/// Subscribers such as barrelController hook into these. continueEvent fires after the player
	/// is returned to a checkpoint, and pauseONEvent fires when the pause panel opens.
	/// </summary>
	public delegate void UIDelegate();
	public UIDelegate continueEvent;
	public UIDelegate pauseONEvent;
	public UIDelegate pauseOFFEvent;

	private PortalController portalController;
	private SavingScript savingScript;
	private LoadingSceneController loadingSceneController;
	private PlayerController playerController;
	private ZoomingCircleController zoomingCircleController;
	private MyIAPManagerLvl myIAPManagerLvl;

	public GameObject gameOverPanel;
	public GameObject endLevelPanel;
	public GameObject pausePanel;
	public GameObject continuePanel;
	public GameObject pausebutton;
	public GameObject lvlEndKey1;
	public GameObject lvlEndKey2;
	public GameObject lvlEndKey3;
	public GameObject carrotCounter;
	public GameObject keysCounter;
	public GameObject adActiveIcon;
	public GameObject adUnactiveIcon;

	public GameObject unlimitedIAPPanel;
	public GameObject unlimitedIAPButton;

	public GameObject transparentZoomingCircle;

	public GameObject bestOfferTxt;

	public GameObject freeTxt;

	private Animator gameOverPanelAnim;
	private Animator endLevelPanelAnim;
	private Animator pausePanelAnim;
	private Animator continuePanelAnim;
	private Animator lvlEndKey1Anim;
	private Animator lvlEndKey2Anim;
	private Animator lvlEndKey3Anim;
	private Animator carrotCounterAnim;
	private Animator keysCounterAnim;
	private Animator pauseButtonAnim;
	private Animator unlimitedIAPAnim;

	/// <summary>
	/// carrotsCollected belongs to the current level only and is merged into savingScript.carrots
	/// when the level is left. carrotsToContinue is the carrot price of one continue.
	/// </summary>
	public int levelCarrots;
	public int carrotsCollected;
	public int keysCollected;
	public int carrotsToContinue;

	public Text carrotCounterTxt;
	public Text carrotsToContinueTxt;
	public Text iapPriceTxt;
	public Text keysCounterTxt;

	private bool carrotCounterShowed;
	private bool adsAvailable;
	private bool unlimitedPanelOpen;

	/// <summary>
	/// Frame countdown read by Update; while it is above zero the carrot counter stays up.
	/// </summary>
	private int carrotCounterInt;

	public Button carrotsContinueButton;
	public Button adsContinueButton;
	public Button mainContinueButton;

	/// <summary>
	/// References are resolved in Awake so they are ready by Start, where the carrot event
	/// subscription uses playerController.
	/// </summary>
	private void Awake()
	{
		portalController = FindObjectOfType<PortalController>();
		savingScript = FindObjectOfType<SavingScript>();
		loadingSceneController = FindObjectOfType<LoadingSceneController>();
		playerController = FindObjectOfType<PlayerController>();

		gameOverPanelAnim = gameOverPanel.GetComponent<Animator>();
		endLevelPanelAnim = endLevelPanel.GetComponent<Animator>();
		pausePanelAnim = pausePanel.GetComponent<Animator>();
		continuePanelAnim = continuePanel.GetComponent<Animator>();
		lvlEndKey1Anim = lvlEndKey1.GetComponent<Animator>();
		lvlEndKey2Anim = lvlEndKey2.GetComponent<Animator>();
		lvlEndKey3Anim = lvlEndKey3.GetComponent<Animator>();
		carrotCounterAnim = carrotCounter.GetComponent<Animator>();
		keysCounterAnim = keysCounter.GetComponent<Animator> ();
		pauseButtonAnim = pausebutton.GetComponent<Animator>();
		unlimitedIAPAnim = unlimitedIAPPanel.GetComponent<Animator>();
		zoomingCircleController = transparentZoomingCircle.GetComponent<ZoomingCircleController>();
		myIAPManagerLvl = FindObjectOfType<MyIAPManagerLvl>();

	}

	private void Start()
	{
		// Every panel and the pause button start hidden; they are revealed later by the Show
		// methods.
		endLevelPanel.SetActive(false);
		gameOverPanel.SetActive(false);
		pausePanel.SetActive(false);
		pausebutton.SetActive(false);
		continuePanel.SetActive(false);
		unlimitedIAPPanel.SetActive(false);

		carrotCounterTxt.text = 0.ToString();
		keysCounterTxt.text = 0.ToString();

		// Each carrot pickup raised by the player refreshes the counter text.
		playerController.carrotCollisionEvent += UpdateCarrotCounter;

		SoundManager.instance.StartMusic();
	}

	private void Update()
	{
		// Update decrements carrotCounterInt once per frame. When it reaches zero while the
		// counter is shown, the counter plays Hide and is disabled 1 s later. The flag is cleared
		// so this happens only once.
		if(carrotCounterInt <= 0 && carrotCounterShowed)
		{
			carrotCounterAnim.SetTrigger("Hide");
			Invoke("CCounterDisable",1);
			carrotCounterInt = 0;
			carrotCounterShowed = false;
		}

		if(carrotCounterInt > 0)
		{
			carrotCounterInt--;
		}
	}

	public void Restart()
	{
		SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);

		if(!playerController.gameOver)
		{
			SoundManager.instance.other2Source.Stop();
		}

		// Level carrots are added to the saved total before reloading, so they survive a restart:
		// saved 40 plus collected 7 becomes 47.
		savingScript.carrots = savingScript.carrots + carrotsCollected;

		savingScript.Save();

		// Reloads the current level, identified by the portal's scene number.
		loadingSceneController.StartLoading(portalController.sceneNumber);


	}


	public void BackToMap()
	{
		SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);

		savingScript.startMenuFromMap = true;

		savingScript.carrots = savingScript.carrots + carrotsCollected;

		savingScript.Save();

		loadingSceneController.StartLoading(0);
	}


	public void NextLevel()
	{
		// An interstitial ad plays on level completion only when the player lacks unlimited
		// continue and the scene number is above 2.
		if(savingScript.unlimitedContinue == 0 && portalController.sceneNumber > 2)
		{
			Advertisement.Show();
		}

		SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);
		SoundManager.instance.other2Source.Stop();

		savingScript.startMenuFromMap = true;

		//SAVE KEYS
		if(keysCollected > savingScript.keys[portalController.sceneNumber])
		{
			savingScript.keys[portalController.sceneNumber] = keysCollected;
		}

		//ADD UP COLLECTED CARROTS
		savingScript.carrots = savingScript.carrots + carrotsCollected;

		savingScript.Save();

		loadingSceneController.StartLoading(0);

		// Reports completion with the carrot total, which already includes this level's carrots.
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "level " + portalController.sceneNumber, savingScript.carrots);

	}
		

	public void ShowEndLevelPanel()
	{
		endLevelPanel.SetActive(true);

		HidePauseButton();

		endLevelPanelAnim.SetTrigger("Show");

		// Started by name; the key reveal runs alongside the panel's Show animation.
		StartCoroutine("EndLvlAnims");
	}
		
	public void Continue()
	{
		SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);

		HideGameOverPanel();

		// The game-over panel is deactivated after its 0.55 s Hide animation. The continue panel
		// appears after the same delay, so the two never overlap.
		Invoke("UnactiveGameOverPanel", 0.55f);


		// unlimitedContinue acts as a 0/1 flag; any other value only hides the game-over panel.
		if(savingScript.unlimitedContinue == 0) // IF PLAYER DON'T HAVE UNLIMITED CONTINUE PRIVILEGE
		{
			Invoke("ShowContinuePanel", 0.55f);

			ChangeContinueButtonActive();
		}

		else if(savingScript.unlimitedContinue == 1) // IF PLAYER HAVE UNLIMITED CONTINUE PRIVILEGE
		{
			// ResetLever is optional on the main camera and is reset only when present.
			if(Camera.main.GetComponent<ResetLever>() != null)
				Camera.main.GetComponent<ResetLever>().ResetState();
			
			playerController.MovePlayerToCheckpoint();

			SoundManager.instance.StartMusic();
			if(continueEvent != null)
				continueEvent();
		}
		

	}

	private void ShowContinuePanel()
	{
		continuePanel.SetActive(true);

		continuePanelAnim.SetTrigger("Show");
	}

	public void CloseContinuePanel()
	{
		HideContinuePanel();

		// The game-over panel is brought back 0.45 s later, once the continue panel has mostly
		// animated out.
		Invoke("ShowGameOverPanel",0.45f);
	}

	private void HideContinuePanel()
	{
		continuePanelAnim.SetTrigger("Hide");

		Invoke("UnactiveContinuePanel", 0.55f);
	}

	private void UnactiveContinuePanel()
	{
		continuePanel.SetActive(false);
	}

	/// <summary>
	/// Refreshes the continue panel's price label and enables each payment option only when it is
	/// usable right now.
	/// </summary>
	private void ChangeContinueButtonActive()
	{
		adsAvailable = Advertisement.IsReady("rewardedVideo");


		carrotsToContinueTxt.text = "x" + carrotsToContinue;

		//CARROTS
		if(savingScript.carrots + carrotsCollected >= carrotsToContinue)
		{
			carrotsContinueButton.interactable = true;
		}
		else
		{
			carrotsContinueButton.interactable = false;
		}

		//ADS
		if(adsAvailable)
		{
			adsContinueButton.interactable = true;
			adActiveIcon.SetActive(true);
			adUnactiveIcon.SetActive(false);
		}
		else
		{
			adsContinueButton.interactable = false;
			adActiveIcon.SetActive(false);
			adUnactiveIcon.SetActive(true);
		}


	}

	public void Continue_Carrots()
	{
		SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);

		// Affordability is re-checked at press time because the button state was set when the
		// panel opened.
		if(savingScript.carrots + carrotsCollected >= carrotsToContinue)//pay
		{
			playerController.MovePlayerToCheckpoint();

			// Level carrots are spent first and the remainder comes from the saved total. With a
			// price of 5, collecting 8 leaves 3; collecting 2 takes 3 from the saved total and
			// zeroes carrotsCollected. The saved total is not written to disk here; it is saved
			// when the level is left.
			if(carrotsCollected >= carrotsToContinue)
			{
				carrotsCollected = carrotsCollected - carrotsToContinue;
			}
			else
			{
				savingScript.carrots = savingScript.carrots - (carrotsToContinue-carrotsCollected);
				carrotsCollected = 0;
			}

			HideContinuePanel();
			HideCarrotCounter();
			HideKeysCounter();

			SoundManager.instance.StartMusic();

			if(continueEvent != null)
				continueEvent();
		}
		else
		{
			Debug.Log("NOT ENOUGH CARROTS");
		}

	}

	public void Continue_ADS()
	{
		SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);

		// When no rewarded video is ready the press does nothing beyond the click sound.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var myOptions = new ShowOptions();
			myOptions.resultCallback = HandleShowResult;
			Advertisement.Show("rewardedVideo",myOptions);
		}
	}


	/// <summary>
	/// Only a fully watched video grants the continue, using the same resume steps as the carrot
	/// path. Skipped and failed results only log.
	/// </summary>
	void HandleShowResult (ShowResult result)
	{
		if (result == ShowResult.Finished)
		{
			playerController.MovePlayerToCheckpoint();
			HideContinuePanel();
			HideCarrotCounter();
			HideKeysCounter();

			SoundManager.instance.StartMusic();

			if(continueEvent != null)
				continueEvent();
		}
		else if (result == ShowResult.Skipped)
		{
			Debug.LogWarning ("Video was skipped - Do NOT reward the player");
		}
		else if (result == ShowResult.Failed)
		{
			Debug.LogError ("Video failed to show");
		}
	}

	public void ShowGameOverPanel()
	{
		gameOverPanel.SetActive(true);

		HidePauseButton();

		gameOverPanelAnim.SetTrigger("Show");

		// With the privilege, a free label replaces the purchase button.
		if(savingScript.unlimitedContinue == 1)//HIDE UNLIMITED CONTINUE BUTTON
		{
			freeTxt.SetActive(true);
			unlimitedIAPButton.SetActive(false);
		}
		else//SHOW UNLIMITED CONTINUE BUTTON
		{
			freeTxt.SetActive(false);
			unlimitedIAPButton.SetActive(true);
		}


		// With no checkpoint reached (activeCheckpoint 0) there is nowhere to continue from, so
		// the continue button is disabled.
		if(playerController.activeCheckpoint == 0)
		{
			mainContinueButton.interactable = false;
		}
		else
		{
			mainContinueButton.interactable = true;
		}

		// Each game-over display sends a failure progression event for this level.
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "level " + portalController.sceneNumber, savingScript.carrots);
	}


	private void HideGameOverPanel()
	{
		gameOverPanelAnim.SetTrigger("Hide");
	}

	private void UnactiveGameOverPanel()
	{
		gameOverPanel.SetActive(false);
	}





	/// <summary>
	/// The unlimitedPanelOpen guard blocks a double open. The zooming circle is re-enabled before
	/// Close so its pending deactivation is cancelled. The blink coroutine is started by name so
	/// that UnactiveIAPPanel can stop it by name.
	/// </summary>
	public void UnlimitedIAPPanelShow()
	{
		if(!unlimitedPanelOpen)
		{
			SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);

			unlimitedIAPPanel.SetActive(true);

			unlimitedIAPButton.SetActive(false);

			transparentZoomingCircle.SetActive(true);

			zoomingCircleController.Close();

			unlimitedPanelOpen = true;

			//SET PRICE
			iapPriceTxt.text = myIAPManagerLvl.LocalizedPrize(myIAPManagerLvl.unlimited_free_continue);

			StartCoroutine("BestOfferBlink");
		}
	}
		
	/// <summary>
	/// unlimitedPanelOpen stays true until UnactiveIAPPanel runs 1 s later, so a Show press during
	/// the close animation is ignored.
	/// </summary>
	public void UnlimitedIAPPanelHide()
	{
		if(unlimitedPanelOpen)
		{
			SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);

			unlimitedIAPAnim.SetTrigger("Close");

			Invoke("UnactiveIAPPanel",1f);

			//IF PLAYER DON'T HAVE PRIVILEGE, SHOW BUTTON OPEN
			if(savingScript.unlimitedContinue == 0)
			{
				unlimitedIAPButton.SetActive(true);
			}
			else
			{
				unlimitedIAPButton.SetActive(false);
				freeTxt.SetActive(true);
			}

			zoomingCircleController.Open();
		}
	}

	public void BuyUnlimitedIAP()
	{
		SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);
		myIAPManagerLvl.BuyUnlimitedIAP();
	}

	private void UnactiveIAPPanel()
	{
		StopCoroutine("BestOfferBlink");
		unlimitedIAPPanel.SetActive(false);
		unlimitedPanelOpen = false;
	}

	public void ShowFreeTxt()
	{
		freeTxt.SetActive(true);
	}

	/// <summary>
	/// Toggles the label every second for as long as the coroutine runs; it is stopped in
	/// UnactiveIAPPanel.
	/// </summary>
	IEnumerator BestOfferBlink()
	{
		while(true)
		{
			bestOfferTxt.SetActive(true);
			yield return new WaitForSeconds(1);

			bestOfferTxt.SetActive(false);
			yield return new WaitForSeconds(1);
		}
	}

	public void ShowPausePanel()
	{
		SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);

		// Ignored when the game is over or already paused, so repeated calls do nothing.
		if(!playerController.gameOver && !playerController.gamePaused)
		{
			playerController.PausePlayer();

			playerController.playerStop = true;

			// pauseInt multiplies enemy horizontal velocity in barrelController, so setting it to
			// 0 freezes their walking.
			playerController.pauseInt = 0;


			playerController.gamePaused = true;

			pausePanel.SetActive(true);

			HidePauseButton();

			HideCarrotCounter();
			HideKeysCounter();

			pausePanelAnim.SetTrigger("Show");

			if(pauseONEvent != null)
				pauseONEvent();
		}
	}

	/// <summary>
	/// gamePaused stays true until UnactivePausePanel runs 0.8 s later, which also blocks a new
	/// ShowPausePanel in that window.
	/// </summary>
	public void HidePausePanel()
	{
		if(playerController.gamePaused)
		{
			SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active,SoundManager.instance.otherSource);

			pausePanelAnim.SetTrigger("Hide");

			Invoke("UnactivePausePanel",0.8f);
		}
	}

	/// <summary>
	/// Runs after the Hide animation; it clears the pause flag and puts the player back at the
	/// tap-to-start idle state.
	/// </summary>
	private void UnactivePausePanel()
	{
		pausePanel.SetActive(false);

		playerController.gamePaused = false;

		playerController.tapToStartText.SetActive(true);

		playerController.anim.SetTrigger("Idle");
	}

	public void ShowPauseButton()
	{
		pausebutton.SetActive(true);

		pauseButtonAnim.SetTrigger("Show");
	}

	public void HidePauseButton()
	{
		pauseButtonAnim.SetTrigger("Hide");
	}	

	public void UpdateCarrotCounter()
	{
		// Shows the combined total of saved and level carrots, not the level count alone.
		carrotCounterTxt.text = "x" + (carrotsCollected + savingScript.carrots);

		carrotCounterAnim.SetTrigger("Earn");

	}

	public void ShowCarrotCounter()
	{
		carrotCounter.SetActive(true);

		carrotCounterAnim.SetTrigger("Show");
	}

	public void HideCarrotCounter()
	{
		carrotCounterAnim.SetTrigger("Hide");
		Invoke("CCounterDisable",1);
	}

	private void CCounterDisable()
	{
		carrotCounter.SetActive(false);
	}

	public void UpdateKeysCounter()
	{
		keysCounterTxt.text = "x" + keysCollected;

		keysCounterAnim.SetTrigger("Earn");

	}

	public void ShowKeysCounter()
	{
		keysCounter.SetActive(true);

		keysCounterAnim.SetTrigger("Show");
	}

	public void HideKeysCounter()
	{
		keysCounterAnim.SetTrigger("Hide");
		Invoke("KCounterDisable",1);
	}

	private void KCounterDisable()
	{
		keysCounter.SetActive(false);
	}

	/// <summary>
	/// When Unity calls this, the pause panel is requested; ShowPausePanel's guard ignores the call
	/// if the game is already paused or over.
	/// </summary>
	private void OnApplicationPause()
	{
		ShowPausePanel();
	}

	/// <summary>
	/// After 0.2 s each collected key unlocks 0.5 s after the previous one. With 2 keys, key 1
	/// unlocks at 0.7 s and key 2 at 1.2 s; more than three keys still shows three.
	/// </summary>
	IEnumerator EndLvlAnims()
	{
		yield return new WaitForSeconds(0.2f);

		if(keysCollected > 0)
		{
			yield return new WaitForSeconds(0.5f);
			lvlEndKey1Anim.SetTrigger("unlock");
			SoundManager.instance.PlaySingle(SoundManager.instance.collect_key,SoundManager.instance.otherSource);
		}

		if(keysCollected > 1)
		{
			yield return new WaitForSeconds(0.5f);
			lvlEndKey2Anim.SetTrigger("unlock");
			SoundManager.instance.PlaySingle(SoundManager.instance.collect_key,SoundManager.instance.otherSource);
		}

		if(keysCollected > 2)
		{
			yield return new WaitForSeconds(0.5f);
			lvlEndKey3Anim.SetTrigger("unlock");
			SoundManager.instance.PlaySingle(SoundManager.instance.collect_key,SoundManager.instance.otherSource);
		}
	}
}
