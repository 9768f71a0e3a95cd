/*
 * Drives the main menu: Start hides the four menu buttons, brings them back one at a time, resets
 * the time scale and initializes the ad SDK. Each button handler plays a click sound, then loads
 * the next scene, opens a store page or toggles the global volume. The exit flow runs in steps:
 * Escape or Exit opens the rate window, RateLater swaps it for the exit window, and ExitNow quits.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameStart : MonoBehaviour
{
    public GameObject RateWind;
    public GameObject ExitWind;
    public GameObject VolumeButton;
    public Sprite VolumeOff;
    public Sprite VolumeOnB;
    public AudioClip Sound_Touch;
    bool VolumeTrig;
    public Button rate;
    public Button vol;
    public Button mor;
    public Button exit;
    
    public Camera cam;

    // Use this for initialization
    void Start()
    {
        // They are hidden first so ButtonDely_Cor can reveal them in order: vol at once, then
        // rate, more and exit at 0.5 s steps.
        mor.gameObject.SetActive(false);
        vol.gameObject.SetActive(false);
        rate.gameObject.SetActive(false);
        exit.gameObject.SetActive(false);   
        StartCoroutine(ButtonDely_Cor());

        // timeScale is global, and the pause code in GameController and GuiControl leaves it at
        // 0.0001, so it is reset to 1 here.
        Time.timeScale = 1;
        // VolumeTrig starts true with no volume set here, so the first press of Volume_Button
        // mutes.
        VolumeTrig = true;
        ExitWind.SetActive(false);

        ConsoliAds.Instance.initialize(true);
        

    }

    public void PlaySound()
    {
        AudioSource.PlayClipAtPoint(Sound_Touch, transform.position);
    }

    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so a held key opens Exit once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }
    }

    public void PlayLevel()
    {
        PlaySound();
        ConsoliAds.Instance.ShowInterstitial(0);
        Application.LoadLevel("InAppPurchase");
    }
    public void Rate()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.busgame");
    }
    public void More()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }
    public void Exit()
    {
        PlaySound();
        RateWind.SetActive(true);
    }
    public void RateLater()
    {
        PlaySound();
        RateWind.SetActive(false);
        ExitWind.SetActive(true);
    }
    public void RateNow()
    {
        PlaySound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.busgame");
        RateWind.SetActive(false);
    }
    public void ExitNow()
    {
        PlaySound();
        Application.Quit();
    }
    public void ExitLater()
    {
        PlaySound();
        ExitWind.SetActive(false);
    }
    public void Volume_Button()
    {
        PlaySound();
        // AudioListener.volume scales all sound, so muting also silences the click that PlaySound
        // has just started.
        VolumeTrig = !VolumeTrig;
        if (VolumeTrig)
        {
            AudioListener.volume = 1;
            VolumeButton.GetComponent<Image>().sprite = VolumeOnB;
        }
        else
        {
            AudioListener.volume = 0;
            VolumeButton.GetComponent<Image>().sprite = VolumeOff;
        }
    }

    IEnumerator ButtonDely_Cor()
    {
        vol.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        rate.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        mor.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        exit.gameObject.SetActive(true);
    }
    IEnumerator CamWait_Cor()
    {
        yield return new WaitForSeconds(20f);
    }
}
