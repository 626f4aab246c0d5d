/*
 * Tutorial sign that closes on a tap or a SignExit call: it plays the Close animation, hides
 * itself after 0.5 s, ends the player's cutscene state and shows the tap-to-start text.
 */
using UnityEngine;

public class TutorialSign : MonoBehaviour
{
    PlayerController playerController;
    Animator anim;
	// Use this for initialization
	void Awake ()
    {
        playerController = FindObjectOfType<PlayerController>();
        anim = GetComponent<Animator>();
	}

    public void SignSetActive()
    {
        gameObject.SetActive(true);
    }

    void SignSetUnactive()
    {
        gameObject.SetActive(false);
    }

    public void SignExit()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.ui_button_active, SoundManager.instance.otherSource);
        anim.SetTrigger("Close");
        Invoke("SignSetUnactive", 0.5f);
        playerController.cutscene = false;
        playerController.tapToStartText.SetActive(true);
    }

    void OnMouseUp()
    {
        SignExit();
    }
}
