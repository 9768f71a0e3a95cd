/*
 * Runs a bus through one pickup-and-drop cycle for the current level. Each frame it swaps every
 * wheel between its water and ground model based on what that wheel touches, and it polls the
 * passenger sit flags. Staying in the start parking trigger fills a progress bar. When the bar is
 * full, the bus freezes, and a coroutine blanks the screen, moves the bus to the level's shift
 * position and tells passengers to sit. A seated passenger resets the bar and shows the end
 * marker, and filling it again at the end trigger freezes the bus, shows a drop group and starts
 * passengers walking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BusController : MonoBehaviour
{
    public WheelCollider FLC, FRC, RLC, RRC;
    /// <summary>
    /// Each frame these are filled by GetGroundHit in Update.
    /// </summary>
    public WheelHit FLH, FRH, RLH, RRH;

    public GameObject rw_FL, rw_FR, rw_RL, rw_RR;
    public GameObject FL, FR, RL, RR;

    bool yes = true, no = false;

    GameObject shiftPos;

    public GameObject p_barBas;
    public Image p_bar;

    public GameObject BlankScreen;
    public GameObject[] _DropLevel;

    public int indexLevel;
    GameController _controller;
    Passengers[] _passengers;
    DropPassanger[] _droper;
    LastPassenger[] _lastPassenger;

    [HideInInspector]
    public bool isReached;
    public bool walkNow;

    string water = "water";
    string ground = "ground";
    string s_parking = "sParking";
    string e_parking = "dParking";

    private void Awake()
    {

    }

    // Use this for initialization
    void Start ()
    {
        // indexLevel is 1-based, because each GameController array is read at indexLevel - 1, so
        // level 1 uses element 0.
        _controller = FindObjectOfType(typeof(GameController)) as GameController;
        _passengers = FindObjectsOfType(typeof(Passengers)) as Passengers[];
        _droper = FindObjectsOfType(typeof(DropPassanger)) as DropPassanger[];
        _lastPassenger = FindObjectsOfType(typeof(LastPassenger)) as LastPassenger[];

        indexLevel = _controller.indexLevel;

        shiftPos = _controller._ShiftPos[indexLevel - 1];

        // Drop groups stay hidden until end parking completes.
        for (int a = 0; a < _DropLevel.Length; a++)
        {
            _DropLevel[a].SetActive(false);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Because && short-circuits, a wheel that is off the ground stops the later hits from
        // being read. No wheel swaps its model until all four touch a collider.
        if (FLC.GetGroundHit(out FLH) && FRC.GetGroundHit(out FRH) && RLC.GetGroundHit(out RLH) && RRC.GetGroundHit(out RRH))
        {
            if (FLH.collider.gameObject.tag == water)
            {
                wheelChange(rw_FL, FL, yes, no);
            }
            if (FRH.collider.gameObject.tag == water)
            {
                wheelChange(rw_FR, FR, yes, no);
            }
            if (RLH.collider.gameObject.tag == water)
            {
                wheelChange(rw_RL, RL, yes, no);
            }
            if (RRH.collider.gameObject.tag == water)
            {
                wheelChange(rw_RR, RR, yes, no);
            }
            // A wheel whose surface has neither tag keeps the model it last had.
            if (FLH.collider.gameObject.tag == ground)
            {
                wheelChange(rw_FL, FL, no, yes);
            }
            if (FRH.collider.gameObject.tag == ground)
            {
                wheelChange(rw_FR, FR, no, yes);
            }
            if (RLH.collider.gameObject.tag == ground)
            {
                wheelChange(rw_RL, RL, no, yes);
            }
            if (RRH.collider.gameObject.tag == ground)
            {
                wheelChange(rw_RR, RR, no, yes);
            }
        }

        foreach (Passengers _p in _passengers)
        {
            if(_p.isSit)
            {
                // Any seated passenger empties the parking bar, shows the destination stop and
                // clears its own flag, so the same bar starts from zero for the destination stop.
                p_bar.fillAmount = 0;
                _controller._EndPos[indexLevel - 1].SetActive(yes);
                _p.isSit = false;
            }
        }

        // A seated last passenger unfreezes the bus again on every frame while its flag stays set.
        foreach (LastPassenger _lp in _lastPassenger)
        {
            if(_lp.isSit)
            {
                Unlick_Bus(yes);
            }
        }
    }

    public void wheelChange(GameObject _waterWheel,GameObject _groundWheel,bool w_WheelStatus,bool g_WheelStatus)
    {
        _waterWheel.SetActive(w_WheelStatus);
        _groundWheel.SetActive(g_WheelStatus);
    }

    void OnTriggerStay(Collider trig)
    {
        // OnTriggerStay runs on each physics step, so each step adds 0.005 and the bar is full
        // after 200 steps.
        if(trig.gameObject.tag== s_parking)
        {
            Parking_AtStart(yes);
        }

        if (trig.gameObject.tag == e_parking)
        {
            Parking_AtEnd(yes);
        }
    }

    public void Parking_AtStart(bool status)
    {
        p_barBas.SetActive(status);
        p_bar.enabled = status;

        p_bar.fillAmount += 0.005f;

        // Image clamps fillAmount to 1, so the equality holds once the additions reach or pass 1.
        // isReached lets this block run once even though the trigger keeps calling.
        if (p_bar.fillAmount == 1 && !isReached)
        {
            isReached = true;
            p_barBas.SetActive(no);
            p_bar.enabled = no;
            _controller._s_Emmisions[indexLevel - 1].SetActive(no);
            gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
            StartCoroutine(wait());
            transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        }
    }

    public void Parking_AtEnd(bool status)
    {
        p_barBas.SetActive(status);
        p_bar.enabled = status;

        p_bar.fillAmount += 0.005f;

        // No guard is used here, so this block repeats on every step while the bus stays in the
        // end trigger with a full bar.
        if (p_bar.fillAmount == 1)
        {
            _controller._d_Emmisions[indexLevel - 1].SetActive(no);

            // status flips to false, which hides the bar that was just shown.
            status = !status;
            p_barBas.SetActive(status);
            p_bar.enabled = status;

            Unlick_Bus(no);

            // The level number picks the drop group: for example, level 6 shows group 0 and level
            // 10 shows group 1. Levels not listed, such as 4, show no group.
            if (indexLevel == 1 || indexLevel == 6 || indexLevel == 8 || indexLevel == 11 )
            {
                _DropLevel[0].SetActive(true);
            }
            if (indexLevel == 3 || indexLevel == 10 || indexLevel == 12 || indexLevel == 14)
            {
                _DropLevel[1].SetActive(true);
            }
            if (indexLevel == 2 || indexLevel == 7 || indexLevel == 9 || indexLevel == 15)
            {
                _DropLevel[2].SetActive(true);
            }
            walkNow = true;

            foreach (DropPassanger dropPa in _droper)
            {
                dropPa.walkNow = true;
            }
        }
    }

    /// <summary>
    /// True frees the body and hides the start marker, while false freezes all motion.
    /// </summary>
    public void Unlick_Bus(bool status)
    {
        if(status)
        {
            transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            _controller._StarPos[indexLevel - 1].SetActive(no);
        }

        else
        {
            transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        }
    }

    /// <summary>
    /// The sequence runs 4 s of waiting, then 1 s of blank screen before the move and 1 s after it,
    /// about 6 s in all.
    /// </summary>
    IEnumerator wait()
    {
        yield return new WaitForSeconds(4f);

        BlankScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        // Only x and z come from the shift position, so the bus keeps its current height.
        gameObject.transform.position = new Vector3(shiftPos.transform.position.x, transform.position.y, shiftPos.transform.position.z);
        yield return new WaitForSeconds(1f);
        BlankScreen.SetActive(false);
        foreach (Passengers _p in _passengers)
        {
            _p.timeToSit = true;
        }
    }
}
