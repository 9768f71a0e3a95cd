/*
 * Runs one level. Awake reads the chosen vehicle and level number from PlayerPrefs, and Start
 * enables only that bus and that level's objects, time limit and hint text. Each frame Update
 * polls passengers to show the level's end marker and polls buses to start the win sequence. It
 * also counts the timer down through convertToHHMMSS. The time_Check flag, set by the win
 * coroutine, freezes the timer and blocks a second win; a timer below zero is clamped to 0 and
 * fails the level. Score carries between scenes in PlayerPrefs under TotalScore.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    /// <summary>
    /// _Levels, _StarPos, _ShiftPos and _EndPos are parallel arrays indexed by level number minus
    /// one; Start loops over _StarPos.Length for all four, so none may be shorter.
    /// </summary>
    public GameObject[] _Levels;
    public GameObject[] _StarPos;
    public GameObject[] _ShiftPos;
    public GameObject[] _EndPos;
    public GameObject[] _s_Emmisions;
    public GameObject[] _d_Emmisions;
    public GameObject[] _busses;
    public GameObject[] _busPos;
    public Text[] AlignText;
    string Message;


    [HideInInspector]
    public int indexLevel;
    public int cruntLevel;
    public int playerindex;
    public int[] mytime;
    public Text timeText;
    [HideInInspector]
    public float interval;
    [HideInInspector]
    public float sec;

    public int lavelScore;
    public int totalScore;
    public Text scoreMenu;
    public Text lavelUpScore;
    public Text levelFailScore;

    public GameObject HintWindow;
    public GameObject TimeHint;
    public Canvas LevelUpCanvas;
    public Canvas LevelFailCanvas;
    public Button pause_Btn;
    public Image star1;
    public Image star2;
    public Image star3;
	
	BusController[] _bus;
	DropPassanger[] _droper;    
	Passengers[] _passengers;
	RCC_MobileButtons rcc_inputs;
    bool time_Check;
	public GameObject Rcc;

    AudioSource audioSource;
    public AudioClip levelUpMusic;
    public AudioClip levelFailMusic;
	
    void Awake()
    {        
        // A missing key reads as 0, but Start indexes arrays with LevelNumber minus one, so it
        // needs LevelNumber of at least 1.
        playerindex = PlayerPrefs.GetInt("PlayerIndex");
        indexLevel = PlayerPrefs.GetInt("LevelNumber");
    }
	// Use this for initialization
	void Start () {
		for (int i = 0; i <  _busses.Length; i++) {
            _busses[i].SetActive(false);
		}
        
        _busses[playerindex].SetActive(true);
        // Five levels share each bus start position: level 7 gives (7-1)/5 = 1, so _busPos[1],
        // while levels 1 to 5 use _busPos[0].
        _busses[playerindex].transform.position = _busPos[(indexLevel-1) / 5].transform.position;

       
		// The lists are gathered after the chosen bus is activated, since FindObjectsOfType skips
		// inactive objects.
		_bus = FindObjectsOfType (typeof(BusController)) as BusController[];
		_droper = FindObjectsOfType (typeof(DropPassanger)) as DropPassanger[];        
		_passengers = FindObjectsOfType (typeof(Passengers)) as Passengers[];
        rcc_inputs = FindObjectOfType(typeof(RCC_MobileButtons)) as RCC_MobileButtons;
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(CamFar_Cor());

        for (int i = 0; i < AlignText.Length; i++)
        {
            AlignText[i].enabled = false;
        }

        for (int i = 0; i < _StarPos.Length; i++)
        {
            _StarPos[i].SetActive(false);
            _EndPos[i].SetActive(false);
            _ShiftPos[i].SetActive(false);
            _Levels[i].SetActive(false);
        }
        _StarPos[indexLevel - 1].SetActive(true);
        _ShiftPos[indexLevel - 1].SetActive(true);    
        _Levels[indexLevel-1].SetActive(true);
        interval = mytime[indexLevel-1];
        LevelUpCanvas.gameObject.SetActive(false);
        LevelFailCanvas.gameObject.SetActive(false);
        HintWindow.SetActive(true);

        // The hint text is saved into Message and cleared so Wait_Hint can type it back one
        // character at a time.
        AlignText[indexLevel - 1].enabled = true;
        Message = AlignText[indexLevel - 1].text;        
        AlignText[indexLevel - 1].text = string.Empty;
            StartCoroutine(Wait_Hint());
            StartCoroutine(Wait_Hint_Remove());

        totalScore = PlayerPrefs.GetInt("TotalScore");
        scoreMenu.text = totalScore.ToString();
        lavelScore = 780;
        TimeHint.SetActive(false);
        // The time hint appears only on odd level numbers, from 50 s to 53 s after start.
        if (indexLevel % 2 != 0) {
            StartCoroutine(Wait_TimeHint_Remove());
        }
        star1.gameObject.SetActive(false);
        star2.gameObject.SetActive(false);
        star3.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {

		foreach (Passengers p1  in _passengers) {
			if(p1.isSit){
                _EndPos[indexLevel - 1].SetActive(true);				
			}
		}       

        foreach (BusController b in _bus)
        {
			// LavelUpCor sets time_Check before its first yield, so even with several buses on
			// walkNow the coroutine starts only once.
			if(b.walkNow && !time_Check){
                StartCoroutine(LavelUpCor());				
			}
		}

        // The clamp to exactly 0 makes this branch run in a single frame, since 0 is neither below
        // zero nor counted down further.
        if (interval < 0) {
            interval = 0;
            Controlls(false);
            LevelFail(true);
            StartCoroutine(LavelFaildCor(true));

        }

        // Formatting also advances the countdown, so the timer stops once time_Check is set or it
        // reaches 0.
        if (interval >	 0 && !time_Check)
		{
			timeText.text = convertToHHMMSS(interval);
		            
        }
		
	}


    /// <summary>
    /// Formats the seconds passed in, taken before this call decrements interval: 125.4 gives
    /// "02:05", and 3725 gives "01:02:05".
    /// </summary>
    public string convertToHHMMSS(float seconds)
    {
        interval -= Time.deltaTime;
        sec = Mathf.FloorToInt(interval);
        float fseconds = seconds % 60;
        float fminutes = Mathf.Floor(seconds % 3600 / 60);
        float fhours = Mathf.Floor(seconds / 3600);
        string hourDisplay = fhours == 0 ? string.Empty : doubleDigitFormat((uint)fhours) + ":";
        string minuteDisplay = fminutes > 0 ? doubleDigitFormat((uint)fminutes) : "00";
        string secondDisplay = fseconds > 0 ? ":" + doubleDigitFormat((uint)fseconds) : ":00";
        return hourDisplay + minuteDisplay + secondDisplay;
    }


    string doubleDigitFormat(uint value)
    {
        if (value > 9)
            return value.ToString();
        return "0" + value.ToString();
    }

	/// <summary>
	/// Stars appear at 2.5 s, 3.1 s and 3.7 s of scaled time; the saved total adds 230 on top of
	/// the shown sum, so from 1000 the screen shows 1780 while 2010 is stored.
	/// </summary>
	IEnumerator LavelUpCor(){
        time_Check = true;
        Controlls(false);
        audioSource.PlayOneShot(levelUpMusic);
		LevelUpCanvas.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        star1.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        star2.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        star3.gameObject.SetActive(true);
        lavelUpScore.text = (totalScore + lavelScore).ToString();
        PlayerPrefs.SetInt("TotalScore", totalScore + lavelScore + 230); 
        yield return new WaitForSeconds(2f);

	}

    IEnumerator LavelFaildCor(bool level)
    {
        audioSource.PlayOneShot(levelFailMusic);
        yield return new WaitForSeconds(1f);
        LevelFailCanvas.gameObject.SetActive(level);
        levelFailScore.text = totalScore.ToString();
        yield return new WaitForSeconds(1.5f);
    }


    IEnumerator Wait_Hint()
    {
        // Each character costs a plain frame plus a short wait that ends no sooner than the next
        // frame, so the text grows about one character per two frames.
        foreach (char S1 in Message.ToCharArray())
        {
            AlignText[indexLevel - 1].text += S1;
            yield return 0;
            yield return new WaitForSeconds(0.001f);
        }
    }

    IEnumerator Wait_Hint_Remove()
    {
        yield return new WaitForSeconds(7f);
        HintWindow.SetActive(false);
    }

    public void Pause() {
        HintWindow.SetActive(false);
        // The tiny scale nearly stalls every WaitForSeconds here, since they run on scaled time.
        Time.timeScale = 0.0001f;
    }

    IEnumerator Wait_TimeHint_Remove()
    {
        yield return new WaitForSeconds(50f);
        TimeHint.SetActive(true);
        yield return new WaitForSeconds(3f);
        TimeHint.SetActive(false);
    }

    IEnumerator CamFar_Cor()
    {        
        yield return new WaitForSeconds(30f);
    }

    public void LevelFail(bool level)
    {
        StartCoroutine(LavelFaildCor(level));
    }

    public void Controlls( bool Controlls_status) {
        rcc_inputs.enabled = Controlls_status;
        pause_Btn.gameObject.SetActive(Controlls_status);
    }
}
