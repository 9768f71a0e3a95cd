/*
 * Runs the vehicle selection screen. Next and Prev cycle through PlayerShow, wrapping at both
 * ends, and set the buy or play button from an ownership flag saved in PlayerPrefs under each
 * object's name, where 1 means owned. Entry 0 is always free. ItemShow checks TotalScore against
 * the price, Buy_item deducts the price and marks the vehicle owned, and a rewarded video grants
 * ownership through callbacks set in Start. Update animates three stat bars toward fixed values
 * for the shown index, and PlayLevel saves the chosen index for GameController.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Purchase : MonoBehaviour
{

    public GameObject[] PlayerShow;
    public int[] PlayerPrice;
    public int PlayerIndex;
    public GameObject BuyButton;
    public GameObject PlayButton;
    public GameObject BuyCanvas;
    public GameObject NotEnough;
    int ScoreLevels;
    public int PlayerPurchased;
    public AudioClip Sound_Touch;
    public Text Score_Txt;
    public Text ScoreMenu;
    public int indexLevel;

    public static Purchase pp;
    public Image power_br;
    public Image weight_bar;
    public Image grip_bar;

    public Text power_t;
    public Text weight_t;
    public Text grip_t;
    /// <summary>
    /// fillratio grows by smoothDeltaTime on each Description call. As the Lerp factor, it brings
    /// the bars to their targets after about one second, and they stay there until
    /// reset_Disctriptions sets it to 0.
    /// </summary>
    float fillratio;
    // Use this for initialization
    void Start()
    {
        Time.timeScale = 1;

        pp = this;

        // Entry 0 needs no ownership check, so Start shows it as Free; other PlayerShow entries
        // are not hidden here.
        PlayerIndex = 0;
        ScoreLevels = PlayerPrefs.GetInt("TotalScore");

        indexLevel = PlayerPrefs.GetInt("LevelNumber");
        Score_Txt.text = "Free";
        PlayerShow[PlayerIndex].SetActive(true);
        ConsoliAds.Instance.LoadRewarded(3);
        // The ad SDK calls these back after a rewarded video, and both act on whichever entry is
        // shown at that moment.
        ConsoliAds.Instance.onRewardedVideoWatched = ifVideoWatched;
        ConsoliAds.Instance.onRewardedVideoNotWatched = ifVideoNotWatched;
    }
    // Update is called once per frame
    void Update()
    {
        ScoreMenu.text = ScoreLevels.ToString();
        // Each check stops once the power bar equals its target exactly, which Lerp gives once
        // fillratio reaches 1; index 2, for one, stops at 0.4. Prev does not reset the bars, so
        // there fillratio is already past 1 and the new values appear at once. Indexes above 4
        // leave the bars as they are.
        if (PlayerIndex == 0 && power_br.fillAmount != 0.2f)
        {

            // The arguments pair each bar fill with its label: power, weight, grip.
            Description(0.2f, 168, 0.5f, 1280, 0.3f, 2540);
        }
        if (PlayerIndex == 1 && power_br.fillAmount != 0.3f)
        {

            Description(0.3f, 179, 0.6f, 1300, 0.4f, 2690);
        }
        if (PlayerIndex == 2 && power_br.fillAmount != 0.4f)
        {
            Description(0.4f, 190, 0.7f, 1364, 0.6f, 2980);
        }
        if (PlayerIndex == 3 && power_br.fillAmount != 0.6f)
        {

            Description(0.6f, 200, 0.8f, 1420, 0.7f, 3000);
        }
        if (PlayerIndex == 4 && power_br.fillAmount != 0.8f)
        {
            Description(0.8f, 250, 0.9f, 1500, 0.75f, 3510);
        }
    }

    public void PlaySound()
    {
        AudioSource.PlayClipAtPoint(Sound_Touch, transform.position);
    }

    public void Next()
    {
        reset_Disctriptions();
        PlaySound();
        PlayerShow[PlayerIndex].SetActive(false);
        PlayerIndex++;
        // With five entries, index 4 steps to 5 and wraps to 0.
        if (PlayerIndex > PlayerShow.Length - 1)
        {
            PlayerIndex = 0;
        }

        if (PlayerIndex == 0)
        {
            BuyButton.SetActive(false);
            PlayButton.SetActive(true);
            Score_Txt.text = " Free";
        }

        PlayerShow[PlayerIndex].SetActive(true);

        ScoreLevels = PlayerPrefs.GetInt("TotalScore");
        // A key never saved reads as 0, so vehicles start unowned.
        PlayerPurchased = PlayerPrefs.GetInt(PlayerShow[PlayerIndex].name);

        // Both score blocks set the same buttons, so only the ownership flag decides what shows
        // here; the score matters only in ItemShow.
        if (ScoreLevels >= PlayerPrice[PlayerIndex] && PlayerIndex > 0)
        {
            if (PlayerPurchased == 0)
            {
                BuyButton.SetActive(true);
                PlayButton.SetActive(false);
                Score_Txt.text = "$ " + PlayerPrice[PlayerIndex].ToString();
            }
            if (PlayerPurchased == 1)
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(true);
                Score_Txt.text = " Free";
            }
        }

        if (ScoreLevels < PlayerPrice[PlayerIndex] && PlayerIndex > 0)
        {
            if (PlayerPurchased == 0)
            {
                BuyButton.SetActive(true);
                PlayButton.SetActive(false);
                Score_Txt.text = "$ " + PlayerPrice[PlayerIndex].ToString();
            }
            if (PlayerPurchased == 1)
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(true);
                Score_Txt.text = " Free";
            }
        }

    }

    public void Prev()
    {
        PlaySound();
        PlayerShow[PlayerIndex].SetActive(false);
        PlayerIndex--;
        if (PlayerIndex < 0)
        {
            // Stepping back from 0 wraps to the last entry.
            PlayerIndex = PlayerShow.Length - 1;
        }
        if (PlayerIndex == 0)
        {
            BuyButton.SetActive(false);
            PlayButton.SetActive(true);
            Score_Txt.text = " Free";
        }
        PlayerShow[PlayerIndex].SetActive(true);
        ScoreLevels = PlayerPrefs.GetInt("TotalScore");
        PlayerPurchased = PlayerPrefs.GetInt(PlayerShow[PlayerIndex].name);

        if (ScoreLevels >= PlayerPrice[PlayerIndex] && PlayerIndex > 0)
        {
            if (PlayerPurchased == 0)
            {
                BuyButton.SetActive(true);
                PlayButton.SetActive(false);
                Score_Txt.text = "$ " + PlayerPrice[PlayerIndex].ToString();
            }
            if (PlayerPurchased == 1)
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(true);
                Score_Txt.text = " Free";
            }
        }

        if (ScoreLevels < PlayerPrice[PlayerIndex] && PlayerIndex > 0)
        {
            if (PlayerPurchased == 0)
            {
                BuyButton.SetActive(true);
                PlayButton.SetActive(false);
                Score_Txt.text = "$ " + PlayerPrice[PlayerIndex].ToString();
            }
            if (PlayerPurchased == 1)
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(true);
                Score_Txt.text = " Free";
            }
        }

    }

    /// <summary>
    /// Opens the buy confirmation when the score covers the price, and the not-enough window when
    /// it is lower.
    /// </summary>
    public void ItemShow()
    {
        PlaySound();
        // Entry 0 matches neither branch, so only the click sound plays.
        if (ScoreLevels >= PlayerPrice[PlayerIndex] && PlayerIndex > 0)
        {
            BuyCanvas.SetActive(true);
            BuyButton.SetActive(false);
        }
        if (ScoreLevels < PlayerPrice[PlayerIndex] && PlayerIndex > 0)
        {
            NotEnough.SetActive(true);
            BuyButton.SetActive(false);

        }
    }

    public void Buy_item()
    {
        PlaySound();
        ScoreLevels = PlayerPrefs.GetInt("TotalScore");
        // The price is taken from the saved total: 5000 with a price of 3000 leaves 2000, and then
        // the shown vehicle's key is set to 1.
        PlayerPrefs.SetInt("TotalScore", ScoreLevels - PlayerPrice[PlayerIndex]);
        ScoreLevels = PlayerPrefs.GetInt("TotalScore");
        PlayerPrefs.SetInt(PlayerShow[PlayerIndex].name, 1);
        PlayerPurchased = PlayerPrefs.GetInt(PlayerShow[PlayerIndex].name);

        BuyCanvas.SetActive(false);
        PlayButton.SetActive(true);
        Score_Txt.text = " Free";
    }
    public void No_Buy()
    {
        PlaySound();
        BuyButton.SetActive(true);
        BuyCanvas.SetActive(false);
        Score_Txt.text = "$ " + PlayerPrice[PlayerIndex].ToString();
    }
    public void WatchVideo()
    {
        PlaySound();
        // The result arrives through ifVideoWatched or ifVideoNotWatched, registered in Start.
        ConsoliAds.Instance.LoadRewarded(3);
        ConsoliAds.Instance.ShowRewardedVideo(3);
    }
    public void No_Watch()
    {
        PlaySound();
        NotEnough.SetActive(false);
        BuyButton.SetActive(true);
    }
    public void PlayLevel()
    {
        Application.LoadLevel("LevelSelection");
        // GameController.Awake reads this key to choose which bus to enable.
        PlayerPrefs.SetInt("PlayerIndex", PlayerIndex);
    }

    public void HomeButton()
    {
        PlaySound();
        Application.LoadLevel("Main Menu");
    }

    public void ifVideoWatched()
    {

        // Unlocks the shown vehicle without touching TotalScore.
        PlayerPrefs.SetInt(PlayerShow[PlayerIndex].name, 1);
        PlayerPurchased = PlayerPrefs.GetInt(PlayerShow[PlayerIndex].name);
        NotEnough.SetActive(false);
        PlayButton.SetActive(true);
        Score_Txt.text = " Free";
    }

    public void ifVideoNotWatched()
    {

        // Writes 0 for the shown vehicle and restores its price and buy button.
        PlayerPrefs.SetInt(PlayerShow[PlayerIndex].name, 0);
        PlayerPurchased = PlayerPrefs.GetInt(PlayerShow[PlayerIndex].name);
        NotEnough.SetActive(false);
        PlayButton.SetActive(false);
        BuyButton.SetActive(true);
        Score_Txt.text = "$ " + PlayerPrice[PlayerIndex].ToString();
    }

    public void Description(float pow, int powText, float weight, int weightText, float grip, int gripText)
    {
        // fillratio carries over between calls, so repeated calls from Update advance the
        // animation rather than restart it.
        fillratio += Time.smoothDeltaTime;
        power_br.fillAmount = Mathf.Lerp(0, pow, fillratio);
        weight_bar.fillAmount = Mathf.Lerp(0, weight, fillratio);
        grip_bar.fillAmount = Mathf.Lerp(0, grip, fillratio);

        power_t.text = powText.ToString();
        weight_t.text = weightText.ToString();
        grip_t.text = gripText.ToString();


    }
    public void reset_Disctriptions()
    {
        power_br.fillAmount = 0;
        weight_bar.fillAmount = 0;
        grip_bar.fillAmount = 0;
        fillratio = 0;
    }

    IEnumerator Specification_Cor(float _time)
    {
        yield return new WaitForSeconds(_time);
    }
}
