/*
 * Handles the level's UI buttons: each plays a click sound, and they load scenes, show ads, or
 * pause and resume. Pause hides the hint windows held by GameController and starts PausWindow_Cor.
 * Resume stops that coroutine and sets the time scale back to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GuiControl : MonoBehaviour
{
	public AudioClip btn_Sound;
	public GameObject pausWindow;
	public GameObject hintWindow;
	public GameObject TimeHint;
	GameController _controller;

	
	// Use this for initialization
	void Start ()
	{
		_controller = FindObjectOfType (typeof(GameController)) as GameController;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void MainMenu ()
	{
		PlaySound ();
		Application.LoadLevel ("Main Menu");
	}

	public void Restart ()
    {
        ConsoliAds.Instance.ShowInterstitial(2);
		PlaySound ();
		// timeScale survives the scene load, so it is reset here or a level restarted from pause
		// would stay slowed.
		Application.LoadLevel (Application.loadedLevel);
		Time.timeScale = 1;
	}
    public void HomeButton() {
		PlaySound ();
		Application.LoadLevel ("Main Menu");
    }
    public void Rate()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.busgame");
    }

	public void PlaySound()
	{
		AudioSource.PlayClipAtPoint (btn_Sound, transform.position);
	}

    public  void lavelSlection(){

        ConsoliAds.Instance.ShowInterstitial(1);

        LevelManger.ins.LevelCompleted (3);
		Application.LoadLevel ("LevelSelection");
    }

	public void Pause()
	{
		PlaySound ();
		// These are GameController's windows, not this component's hintWindow and TimeHint fields,
		// which the remove methods close.
		_controller.HintWindow.SetActive (false);
        _controller.TimeHint.SetActive (false);
        StartCoroutine(PausWindow_Cor());
		
	}

	public void Resume()
	{
		// This stops every coroutine on this component; PausWindow_Cor is the only one started
		// here.
		StopAllCoroutines ();
		Time.timeScale = 1;
		PlaySound ();
		pausWindow.SetActive (false);
	}

	public void HintWindow_remove()
	{
		PlaySound ();
		hintWindow.SetActive (false);
	}

	public void TimeHintWindow_remove()
	{
		PlaySound ();
		TimeHint.SetActive (false);
	}
    /// <summary>
    /// The window shows at once, but time slows only after 4.5 s of scaled time. Resume stops this
    /// coroutine, so an earlier resume keeps normal speed.
    /// </summary>
    IEnumerator PausWindow_Cor()
    {
        pausWindow.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        
        yield return new WaitForSeconds(2f);
        Time.timeScale = 0.0001f;
    }
}
