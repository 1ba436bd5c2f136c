/*
 * Tracks one run of a ragdoll body in a play mode, compares it with the saved best values and
 * shows the results both in the world and in a results panel. Each LateUpdate runs a fixed chain
 * of steps: find the body, measure distance, draw the live position lines, move the record lines,
 * add up rotation, sample speed, count flight time, and open the panel once the body has come to
 * rest. Best values are loaded from GameSave in Start and written back through SaveRecords. The
 * current* fields hold this run, the *Record fields hold the best, and the m_is*Record flags mark
 * which bests this run has beaten. Reset clears a run and StartPlay shows the record lines again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class DestroyerModeRecords : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so the static properties that read it return nothing useful before this
    /// component has started.
    /// </summary>
    private static DestroyerModeRecords m_instance = null;
 
    [SerializeField]
    private GameObject m_recordGUIPref;

    [SerializeField]
    private GameObject m_recordLinePref;

    [SerializeField]
    private GameObject m_currentPosLinePref;

    [SerializeField]
    private GameObject m_textPref;

    [SerializeField]
    private bool m_resetRecords;


    /// <summary>
    /// Achievement thresholds, compared against offsets from the start point after they have been
    /// multiplied by SCALER, so they are in the units the UI shows as metres.
    /// </summary>
    private const int ACH_DIST_RECORD = 50;
    private const int ACH_DIST_RECORD_2 = 350;

    /// <summary>
    /// Reference corner for every distance. The y value is the baseline for height, +x is the
    /// baseline for the right side and -x is the baseline for the left side. Each offset is
    /// measured from these edges.
    /// </summary>
    private static Vector2 m_startRecPoint = new Vector2(8.9f, 3.4f);

    /// <summary>
    /// Factor applied to every world-space distance and speed before display or achievement checks.
    /// For example, 10 world units show as 8.75.
    /// </summary>
    public const float SCALER = 0.875f;
    private Vector3 m_currentPos = new Vector3();
    private Vector3 m_prevPos = new Vector3();
    /// <summary>
    /// Set from outside through isFlight. Flight time accumulates only while this is true.
    /// </summary>
    bool m_isFlight = true;


    Color m_recordColor = new Color(1, 1, 0);
    GameObject m_recordGUI;
    /// <summary>
    /// Seconds the body must stay nearly still (speed at or below 0.1) before the results panel
    /// opens.
    /// </summary>
    float m_timeToCreateRectordGUI = 3;

    /// <summary>
    /// Best values. Top and right are world coordinates that only grow, and left is a world x that
    /// only shrinks. The others are totals or peaks, loaded from GameSave and updated live during a
    /// run.
    /// </summary>
    float m_topRecord;
    float m_leftRecord;
    float m_rightRecord;
    float m_distanceTraveledRecord;
    int m_clockwiseRecord;
    int m_counterClockwiseRecord;
    float m_maxSpeedRecord;
    float m_flightTimeRecord;

    /// <summary>
    /// This run's values. Top, left and right start at the edges of m_startRecPoint, so a run that
    /// never leaves that area has an offset of zero.
    /// </summary>
    float m_currentTop;
    float m_currentLeft;
    float m_currentRight;
    float m_currentDistanceTraveled;
    float m_currentClockwise;
    float m_currentCounterClockwise;
    float m_currentMaxSpeed;
    float m_currentflightTime;


    /// <summary>
    /// Set when this run beats the matching best. They decide which panel rows are highlighted and
    /// which opening sound plays.
    /// </summary>
    bool m_isTopRecord;
    bool m_isLeftRecord;
    bool m_isRightRecord;
    bool m_isDistanceTraveledRecord;
    bool m_isClockwiseRecord;
    bool m_isCounterClockwiseRecord;
    bool m_isMaxSpeedRecord;
    bool m_isFlightTimeRecord;

    /// <summary>
    /// Lines at the best positions, drawn in m_recordColor.
    /// </summary>
    GameObject m_topLine;
    GameObject m_rightLine;
    GameObject m_leftLine;

    /// <summary>
    /// Lines that follow the body while it is outside the start area.
    /// </summary>
    GameObject m_currTopLine;
    GameObject m_currRightLine;
    GameObject m_currLeftLine;

    TextMesh m_topText;
    TextMesh m_leftText;
    TextMesh m_rightText;

    TextMesh m_currTopText;
    TextMesh m_currLeftText;
    TextMesh m_currRightText;

    GameObject m_distanceLine;
    GameObject m_directionCurrentPosLine;

    /// <summary>
    /// Body z angle from the previous frame, used by UpdateAngle to get the rotation per frame.
    /// </summary>
    float m_prevAngle;
    float m_clockwise;
    float m_counterClockwise;

    GameObject m_body;
    Rigidbody2D m_bodyRigidbody;
    Game m_game;

    const float VAL_POS_X = -2.9f;
    Transform m_cameraTransform;

    float m_currentTimeToCreateRectordGUI;
    bool m_recordGUIWasDeleted;

    //max speed stuff
    const int COUNT_FRAMES_AVERAGE_SPEED = 3;
    /// <summary>
    /// Speed samples added up so far, and how many, for the three-frame average in UpdateMaxSpeed.
    /// </summary>
    int _frameCounter = 0;
    float _averageMaxSpeed = 0;

    /// <summary>
    /// Each flag makes sure an achievement is requested at most once for the life of this
    /// component, even while the record keeps growing.
    /// </summary>
    bool rightSent = false;
    bool leftSent = false;
    bool topSent = false;
    bool moonSent = false;

    public static float topRecord
    {
        get { return instance.m_topRecord; }
    }

    public static float rightRecord
    {
        get { return instance.m_rightRecord; }
    }

    public static float leftRecord
    {
        get { return instance.m_leftRecord; }
    }

    /// <summary>
    /// Largest of the three saved offsets (height, right, left) in scaled units. For example, a
    /// saved top of 13.4 gives (13.4 - 3.4) * 0.875 = 8.75 if it beats the other two. It reads
    /// GameSave directly, so it reflects the last SaveRecords call, not live values.
    /// </summary>
    public static float maxDistRecord {
        get
        {
            return Mathf.Max(new float[]{GameSave.gameData.m_topRecord - m_startRecPoint.y, GameSave.gameData.m_rightRecord - m_startRecPoint.x, Mathf.Abs(GameSave.gameData.m_leftRecord + m_startRecPoint.x)}) * SCALER; 
        }
    }

    /// <summary>
    /// Returns the side with the strictly largest saved offset. Any tie for the largest offset
    /// gives an empty string.
    /// </summary>
    public static string maxDistType
    {
        //returns  "top" "right" "left" or nothing"
        get
        {
            float _top = (GameSave.gameData.m_topRecord - m_startRecPoint.y) * SCALER;
            float _left = Mathf.Abs(GameSave.gameData.m_leftRecord + m_startRecPoint.x) * SCALER;
            float _right = (GameSave.gameData.m_rightRecord - m_startRecPoint.x) * SCALER;

            if (_top > _left && _top > _right) return "top";
            else if (_left > _top && _left > _right) return "left";
            else if (_right > _top && _right > _left) return "right";
            else return string.Empty;
        }
    }

    public static DestroyerModeRecords instance
    {
        get { return m_instance; }
    }

    public bool isFlight
    {
        get { return m_isFlight;}
        set { m_isFlight = value; }
    }

    public static Vector2 recordStartPos
    {
        get { return m_startRecPoint; }
    }

    /// <summary>
    /// Loads the saved bests and raises any that sit inside the start area up to its edges. It then
    /// builds six hidden lines, each with a text child. Three show the bests and three show the
    /// current position.
    /// </summary>
    void Start()
    {
        m_game = Game.instance;
        m_instance = this;

        m_topRecord = GameSave.gameData.m_topRecord;
        m_rightRecord = GameSave.gameData.m_rightRecord;
        m_leftRecord = GameSave.gameData.m_leftRecord;
        m_clockwiseRecord = GameSave.gameData.m_clockwiseRecord;
        m_counterClockwiseRecord = GameSave.gameData.m_counterClockwiseRecord;
        m_distanceTraveledRecord = GameSave.gameData.m_distanceTraveledRecord;
        m_maxSpeedRecord = GameSave.gameData.m_maxSpeedRecord;
        m_flightTimeRecord = GameSave.gameData.m_flightTimeRecord;
        m_currentTop = m_startRecPoint.y;
        m_currentLeft = -m_startRecPoint.x;
        m_currentRight = m_startRecPoint.x;
        // Saved values still at their defaults, or reset, would otherwise put record lines inside
        // the start area. Clamping keeps each best no closer to the centre than its edge.
        if (m_topRecord < m_currentTop) m_topRecord = m_currentTop;
        if (m_leftRecord > m_currentLeft) m_leftRecord = m_currentLeft;
        if (m_rightRecord < m_currentRight) m_rightRecord = m_currentRight;

        //***********
        //TOP STAT
        //***********
        m_topLine = Instantiate(m_recordLinePref);
        m_topLine.transform.position = new Vector3(0, m_topRecord, 0);
        m_topLine.transform.SetParent(transform);
        m_topLine.GetComponent<SpriteRenderer>().color = m_recordColor;
        m_topLine.SetActive(false);

        GameObject _topTExt = GameObject.Instantiate(m_textPref);
        _topTExt.transform.SetParent(m_topLine.transform);
        _topTExt.transform.localPosition = new Vector3(-8.8f, -0.35f, 0);
        m_topText = _topTExt.GetComponent<TextMesh>();
        m_topText.text = RecordToString(m_topRecord - m_startRecPoint.y);
        m_topText.color = m_recordColor;
        //****************

        //***********
        //RIGHT STAT
        //***********
        m_rightLine = Instantiate(m_recordLinePref);
        m_rightLine.transform.position = new Vector3(m_rightRecord, 0, 0);
        // The line sprite is horizontal by default. Rotating it -90° makes it vertical to mark an
        // x position.
        m_rightLine.transform.eulerAngles = new Vector3(0, 0, -90);
        m_rightLine.transform.SetParent(transform);
        m_rightLine.GetComponent<SpriteRenderer>().color = m_recordColor;
        m_rightLine.SetActive(false);

        GameObject _rightTExt = GameObject.Instantiate(m_textPref);
        _rightTExt.transform.SetParent(m_rightLine.transform);
        _rightTExt.transform.localPosition = new Vector3(VAL_POS_X, 0.1f, 0);
        m_rightText = _rightTExt.GetComponent<TextMesh>();
        m_rightText.text = RecordToString(m_rightRecord - m_startRecPoint.x);
        m_rightText.color = m_recordColor;
        //****************

        //***********
        //LEFT STAT
        //***********
        m_leftLine = Instantiate(m_recordLinePref);
        m_leftLine.transform.position = new Vector3(m_leftRecord, 0, 0);
        m_leftLine.transform.eulerAngles = new Vector3(0, 0, -90);
        m_leftLine.transform.SetParent(transform);
        m_leftLine.GetComponent<SpriteRenderer>().color = m_recordColor;
        m_leftLine.SetActive(false);

        GameObject _leftTExt = GameObject.Instantiate(m_textPref);
        _leftTExt.transform.SetParent(m_leftLine.transform);
        _leftTExt.transform.localPosition = new Vector3(VAL_POS_X, -0.1f, 0);
        m_leftText = _leftTExt.GetComponent<TextMesh>();
        m_leftText.text = RecordToString(m_leftRecord + m_startRecPoint.x);
        // Right-anchored so the left label extends leftward from the line instead of crossing it.
        m_leftText.anchor = TextAnchor.MiddleRight;
        m_leftText.color = m_recordColor;
        //****************

        //***********
        //CURRENT TOP
        //***********
        m_currTopLine = Instantiate(m_recordLinePref);
        // The current-position texts get no colour here, so they keep the colour from the text
        // prefab.
        m_currTopLine.name = "currentTopPos";
        m_currTopLine.transform.position = new Vector3(0, m_topRecord, 0);
        m_currTopLine.transform.SetParent(transform);
        m_currTopLine.SetActive(false);

        GameObject _currtopTExt = GameObject.Instantiate(m_textPref);
        _currtopTExt.transform.SetParent(m_currTopLine.transform);
        _currtopTExt.transform.localPosition = new Vector3(-8.8f, -0.35f, 0);
        m_currTopText = _currtopTExt.GetComponent<TextMesh>();
        //****************

        //***********
        //CURRENT RIGHT
        //***********
        m_currRightLine = Instantiate(m_recordLinePref);
        m_currRightLine.name = "currentRightPos";
        m_currRightLine.transform.position = new Vector3(m_rightRecord, 0, 0);
        m_currRightLine.transform.eulerAngles = new Vector3(0, 0, -90);
        m_currRightLine.transform.SetParent(transform);
        m_currRightLine.SetActive(false);

        GameObject _currrightTExt = GameObject.Instantiate(m_textPref);
        _currrightTExt.transform.SetParent(m_currRightLine.transform);
        _currrightTExt.transform.localPosition = new Vector3(VAL_POS_X, 0.1f, 0);
        m_currRightText = _currrightTExt.GetComponent<TextMesh>();
        //****************

        //***********
        //CURRENT LEFT
        //***********
        m_currLeftLine = Instantiate(m_recordLinePref);
        m_currLeftLine.name = "currentLeftPos";
        m_currLeftLine.transform.position = new Vector3(m_leftRecord, 0, 0);
        m_currLeftLine.transform.eulerAngles = new Vector3(0, 0, -90);
        m_currLeftLine.transform.SetParent(transform);
        m_currLeftLine.SetActive(false);

        GameObject _currleftTExt = GameObject.Instantiate(m_textPref);
        _currleftTExt.transform.SetParent(m_currLeftLine.transform);
        _currleftTExt.transform.localPosition = new Vector3(VAL_POS_X, -0.1f, 0);
        m_currLeftText = _currleftTExt.GetComponent<TextMesh>();
        m_currLeftText.anchor = TextAnchor.MiddleRight;
        //******************

        m_cameraTransform = MainCamera.instance.transform.GetComponent<Camera>().transform;
    }

    /// <summary>
    /// The order matters. UpdateDist reads m_prevPos before UpdateRecordsLines overwrites it at its
    /// end. UpdateRecordsLines also finds the body that the other steps need.
    /// </summary>
    void LateUpdate()
    {
        UpdateResetRecords();

        UpdateDist();
        UpdateCurrentPos();
        UpdateRecordsLines();
        UpdateAngle();
        UpdateMaxSpeed();
        UpdateFlightTime();
        UpdateRecordGUI();
    }
   
    /// <summary>
    /// Opens the panel after the body has stayed nearly still for more than
    /// m_timeToCreateRectordGUI seconds. Movement above 0.1 only pauses the timer and does not
    /// clear it.
    /// </summary>
    void UpdateRecordGUI()
    {
       if (!m_recordGUIWasDeleted && Game.state == "play")
        {
            if (m_bodyRigidbody.velocity.magnitude <= 0.1f && m_recordGUI == null)
            {
                m_currentTimeToCreateRectordGUI += Time.deltaTime;
                Ragdoll _r = m_game.GetRagdoll();
                // Lying on spikes or a stake restarts the wait, so the panel does not open while
                // the ragdoll rests there.
                if (_r.IsOnSpikes() || _r.isOnStake)
                {
                    m_currentTimeToCreateRectordGUI = 0;
                }
                    
                if (m_currentTimeToCreateRectordGUI > m_timeToCreateRectordGUI)
                {
                    CreateRecordGUI();
                    m_currentTimeToCreateRectordGUI = 0;
                }
            }
        }
    }

    /// <summary>
    /// Closes the panel and sets m_recordGUIWasDeleted, which stops UpdateRecordGUI from opening it
    /// again until Reset clears the flag. It also clears the first-start flag, so highlighting in
    /// SetLineAsRecord works in later runs.
    /// </summary>
    public void DestroyRecordGUI()
    {
        Localization.Instance.OnChangeLang -= TextUpdate;
        Destroy(m_recordGUI);
        m_recordGUI = null;
        m_recordGUIWasDeleted = true;
        UISounds.PlayGuiButton();
        GameSave.SetDesertFirstStart(false);
    }

    /// <summary>
    /// Builds the panel under the scene object named Canvas, wires its exit button to
    /// DestroyRecordGUI and fills it. It then listens for language changes so TextUpdate can
    /// relabel it while it exists.
    /// </summary>
    void CreateRecordGUI()
    {
        m_recordGUI = GameObject.Instantiate(m_recordGUIPref);
        m_recordGUI.transform.SetParent(GameObject.Find("Canvas").transform);
        m_recordGUI.transform.localPosition = new Vector3(0, -24, 0);
        m_recordGUI.transform.localScale = Vector3.one;
        m_recordGUI.transform.Find("exitButton").GetComponent<Button>().onClick.AddListener(DestroyRecordGUI);
        // Places the panel second among the Canvas children, which sets its draw order relative to
        // the other siblings.
        m_recordGUI.transform.SetSiblingIndex(1);

        FillRecordGUI();
        Localization.Instance.OnChangeLang += TextUpdate;
        TextUpdate();
        if (hasAnyRecord())
            UISounds.OpenDestroyRecords();
        else
            UISounds.OpenDestroyRecordsNoRecord();
    }

    bool hasAnyRecord()
    {
        return m_isTopRecord || m_isLeftRecord || m_isRightRecord || m_isDistanceTraveledRecord || m_isClockwiseRecord
            || m_isCounterClockwiseRecord || m_isMaxSpeedRecord || m_isFlightTimeRecord;
    }

    /// <summary>
    /// Saves first so the stored bests match what the panel shows. Each row under "stat" gets a
    /// label ("left"), the best value ("right") and this run's value ("center"). The row's
    /// "isRecord" marker is hidden unless that best was beaten this run.
    /// </summary>
    void FillRecordGUI()
    {
        SaveRecords();
        Transform statList = m_recordGUI.transform.Find("stat");
        statList.Find("height").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("heightRecord");
        statList.Find("height").Find("right").GetComponentInChildren<Text>().text = RecordToString(m_topRecord - m_startRecPoint.y) + " m";
        statList.Find("height").Find("center").GetComponentInChildren<Text>().text = RecordToString(m_currentTop - m_startRecPoint.y) + " m";
        if (m_isTopRecord)
        {
            SetLineAsRecord("height");
        }
        else
        {
            statList.Find("height").Find("isRecord").gameObject.SetActive(false);
        }

        statList.Find("left").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("leftRecord");
        // Both left values are negative offsets. RecordToString takes the absolute value, so they
        // display as positive distances.
        statList.Find("left").Find("right").GetComponentInChildren<Text>().text = RecordToString(m_leftRecord + m_startRecPoint.x) + " m";
        statList.Find("left").Find("center").GetComponentInChildren<Text>().text = RecordToString(m_currentLeft + m_startRecPoint.x) + " m";
        if (m_isLeftRecord)
        {
            SetLineAsRecord("left");
        }
        else
        {
            statList.Find("left").Find("isRecord").gameObject.SetActive(false);
        }

        statList.Find("right").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("rightRecord");
        statList.Find("right").Find("right").GetComponentInChildren<Text>().text = RecordToString(m_rightRecord - m_startRecPoint.x) + " m";
        statList.Find("right").Find("center").GetComponentInChildren<Text>().text = RecordToString(m_currentRight - m_startRecPoint.x) + " m";
        if (m_isRightRecord)
        {
            SetLineAsRecord("right");
        }
        else
        {
            statList.Find("right").Find("isRecord").gameObject.SetActive(false);
        }

        statList.Find("totalDist").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("totalDist");
        statList.Find("totalDist").Find("right").GetComponentInChildren<Text>().text = RecordToString(m_distanceTraveledRecord) + " m";
        statList.Find("totalDist").Find("center").GetComponentInChildren<Text>().text = RecordToString(m_currentDistanceTraveled) + " m";
        if (m_isDistanceTraveledRecord)
        {
            SetLineAsRecord("totalDist");
        }
        else
        {
            statList.Find("totalDist").Find("isRecord").gameObject.SetActive(false);
        }

        statList.Find("clockwise").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("clockwise");
        statList.Find("clockwise").Find("right").GetComponentInChildren<Text>().text = m_clockwiseRecord.ToString() + '°';
        statList.Find("clockwise").Find("center").GetComponentInChildren<Text>().text = Mathf.RoundToInt(m_currentClockwise).ToString() + '°';
        if (m_isClockwiseRecord)
        {
            SetLineAsRecord("clockwise");
        }
        else
        {
            statList.Find("clockwise").Find("isRecord").gameObject.SetActive(false);
        }

        statList.Find("counterClockwise").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("counterClockwise");
        statList.Find("counterClockwise").Find("right").GetComponentInChildren<Text>().text = m_counterClockwiseRecord.ToString() + '°';
        statList.Find("counterClockwise").Find("center").GetComponentInChildren<Text>().text = Mathf.RoundToInt(m_currentCounterClockwise).ToString() + '°';
        if (m_isCounterClockwiseRecord)
        {
            SetLineAsRecord("counterClockwise");
        }
        else
        {
            statList.Find("counterClockwise").Find("isRecord").gameObject.SetActive(false);
        }

        statList.Find("maxSpeed").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("maxSpeed");
        // Speeds are already whole numbers from UpdateMaxSpeed, so no extra formatting is applied
        // to them.
        statList.Find("maxSpeed").Find("right").GetComponentInChildren<Text>().text = m_maxSpeedRecord.ToString() + " m/s";
        statList.Find("maxSpeed").Find("center").GetComponentInChildren<Text>().text = m_currentMaxSpeed.ToString() + " m/s";
        if (m_isMaxSpeedRecord)
        {
            SetLineAsRecord("maxSpeed");
        }
        else
        {
            statList.Find("maxSpeed").Find("isRecord").gameObject.SetActive(false);
        }

        statList.Find("flightTime").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("flightTime");
        statList.Find("flightTime").Find("right").GetComponentInChildren<Text>().text = m_flightTimeRecord.ToString() + " s";
        // The current flight time is rounded to one decimal only for display. The stored current
        // value keeps full precision.
        statList.Find("flightTime").Find("center").GetComponentInChildren<Text>().text = ((float)Math.Round((double)m_currentflightTime, 1)).ToString() + " s";

        if (m_isFlightTimeRecord)
        {
            SetLineAsRecord("flightTime");
        }
        else
        {
            statList.Find("flightTime").Find("isRecord").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Highlights a row in m_recordColor and shows its "line" and "isRecord" children. While the
    /// first-start flag is set, it returns early and does not change the row.
    /// </summary>
    void SetLineAsRecord(string _name)
    {
        if (GameSave.IsDesertFirstStart()) return;
        Transform statList = m_recordGUI.transform.Find("stat");
        statList.Find(_name).Find("isRecord").gameObject.SetActive(true);
        statList.Find(_name).Find("isRecord").gameObject.GetComponent<Text>().text = Localization.GetText("newRecord");
        statList.Find(_name).Find("line").gameObject.SetActive(true);
        statList.Find(_name).Find("left").GetComponentInChildren<Text>().color = m_recordColor;
        statList.Find(_name).Find("right").GetComponentInChildren<Text>().color = m_recordColor;
        statList.Find(_name).Find("center").GetComponentInChildren<Text>().color = m_recordColor;
        statList.Find(_name).Find("isRecord").gameObject.GetComponent<Text>().color = m_recordColor;
    }

    /// <summary>
    /// Adds frame time while isFlight is true. As soon as the total passes the best, the best
    /// follows it, rounded to one decimal. For example, 12.34 s becomes 12.3.
    /// </summary>
    private void UpdateFlightTime()
    {
        if (Game.state != "play")
            return;

        if(isFlight)
        {
            m_currentflightTime += Time.deltaTime;
            // The rounded best can sit a little below the exact current time, so this check keeps
            // passing and the best keeps being updated.
            if(m_currentflightTime > m_flightTimeRecord)
            {
                m_isFlightTimeRecord = true;
                m_flightTimeRecord = (float)Math.Round((double)m_currentflightTime, 1);
            }
        }
    }

    /// <summary>
    /// Scales speed by SCALER and feeds it to the wind sound, where 100 scaled units gives a volume
    /// of 1. Peaks are taken from three-frame averages, not single frames, to smooth out spikes.
    /// </summary>
    private void UpdateMaxSpeed()
    {
        if (Game.state != "play")
            return;

        float _speed = m_bodyRigidbody.velocity.magnitude * SCALER;
        DesertSounds.SetTargetWindVolume(_speed / 100);
        // Three frames add their speed. The fourth call ignores its own sample and uses the
        // average instead. For example, 10, 12 and 14 give 36 / 3 = 12, which replaces the current
        // peak if it is higher.
        if (_frameCounter < 3)
        {
            _averageMaxSpeed += _speed;
            _frameCounter++;
        }
        else
        {
            _speed = _averageMaxSpeed / 3;
            _averageMaxSpeed = 0;
            _frameCounter = 0;
            if(_speed > m_currentMaxSpeed)
            {
                // The peak is stored as a whole number, so a best only improves by passing a
                // rounded value.
                m_currentMaxSpeed = Mathf.RoundToInt(_speed);
                if (m_currentMaxSpeed > m_maxSpeedRecord)
                {
                    m_isMaxSpeedRecord = true;
                    m_maxSpeedRecord = m_currentMaxSpeed;
                }
            }
        }
    }

    /// <summary>
    /// Adds this frame's change in z angle to the clockwise total when the angle fell, and to the
    /// counterclockwise total when it rose. eulerAngles.z is kept between 0 and 360.
    /// </summary>
    void UpdateAngle()
    {
        if (Game.state != "play")
            return;

        if (m_prevAngle >= m_body.transform.eulerAngles.z)
        {
            // A jump of 100° or more is treated as wrapping across 0/360 and is skipped for that
            // frame. For example, 10° to 355° gives 345 in the other branch, which is not counted.
            // Going from 50° to 40° adds 10 to the clockwise total.
            if (m_prevAngle - m_body.transform.eulerAngles.z < 100)
            {
                m_currentClockwise += m_prevAngle - m_body.transform.eulerAngles.z;
                if (m_currentClockwise > m_clockwiseRecord)
                {
                    m_isClockwiseRecord = true;
                    m_clockwiseRecord = Mathf.RoundToInt(m_currentClockwise);
                }
            }
        }
        else
        {
            if (m_body.transform.eulerAngles.z - m_prevAngle < 100)
            {
                m_currentCounterClockwise += m_body.transform.eulerAngles.z - m_prevAngle;
                if (m_currentCounterClockwise > m_counterClockwiseRecord)
                {
                    m_isCounterClockwiseRecord = true;
                    m_counterClockwiseRecord = Mathf.RoundToInt(m_currentCounterClockwise);
                }
            }
        }

        m_prevAngle = m_body.transform.eulerAngles.z;
    }

    /// <summary>
    /// Shows each current-position line only while the body is past the matching edge of the start
    /// area. Each line keeps the camera's value on the other axis so it stays in view, and its text
    /// shows the live offset. The furthest top, right and left this run are kept as well.
    /// </summary>
    void UpdateCurrentPos()
    {
        if (m_body != null)
        {
            Vector3 _pos = m_body.transform.position;
            if(_pos.y > m_startRecPoint.y)
            {
                if (!m_currTopLine.activeSelf)
                    m_currTopLine.SetActive(true);
            }
            else
            {
                if(m_currTopLine.activeSelf)
                    m_currTopLine.SetActive(false);
            }

            if (_pos.x > m_startRecPoint.x)
            {
                if (!m_currRightLine.activeSelf)
                    m_currRightLine.SetActive(true);
            }
            else
            {
                if (m_currRightLine.activeSelf)
                    m_currRightLine.SetActive(false);
            }

            if (_pos.x < -m_startRecPoint.x)
            {
                if (!m_currLeftLine.activeSelf)
                    m_currLeftLine.SetActive(true);
            }
            else
            {
                if (m_currLeftLine.activeSelf)
                    m_currLeftLine.SetActive(false);
            }

            // Updates a current line only while it is active, so the per-run extremes only change
            // outside the start area.
            if (m_currTopLine.activeSelf)
            {
                _pos.x = m_cameraTransform.transform.position.x;
                m_currTopLine.transform.position = _pos;
                m_currTopText.text = RecordToString(_pos.y - m_startRecPoint.y);
                if (_pos.y > m_currentTop)
                {
                    m_currentTop = _pos.y;
                }
            }

            if (m_currRightLine.activeSelf)
            {
                _pos.y = m_cameraTransform.transform.position.y;
                m_currRightLine.transform.position = _pos;
                m_currRightText.text = RecordToString(_pos.x - m_startRecPoint.x);
                if (_pos.x > m_currentRight)
                {
                    m_currentRight = _pos.x;
                }
            }

            if (m_currLeftLine.activeSelf)
            {
                _pos.y = m_cameraTransform.transform.position.y;
                m_currLeftLine.transform.position = _pos;
                m_currLeftText.text = RecordToString(_pos.x + m_startRecPoint.x);
                if (_pos.x < m_currentLeft)
                {
                    m_currentLeft = _pos.x;
                }
            }
        }
    }

    /// <summary>
    /// Adds the straight-line distance moved since the previous frame. m_prevPos is set at the end
    /// of UpdateRecordsLines, which runs later in the same LateUpdate.
    /// </summary>
    public void UpdateDist()
    {
        if (m_body == null)
            return;

        // A zero m_prevPos marks the first frame after Start, Reset or a records reset. Seeding it
        // with the current position makes that frame's step zero instead of the distance from the
        // origin.
        if (m_prevPos.magnitude == 0)
        {
            m_prevPos = m_body.transform.position;
        }

        Vector3 _oneFrameOffset = m_body.transform.position - m_prevPos;
        m_currentDistanceTraveled += _oneFrameOffset.magnitude;

        if (m_currentDistanceTraveled > m_distanceTraveledRecord)
        {
            m_isDistanceTraveledRecord = true;
            m_distanceTraveledRecord = m_currentDistanceTraveled;
        }
    }

    /// <summary>
    /// Finds the body lazily. The frame that finds it returns before any comparison. After that,
    /// each frame moves the best values outward when the body passes them, updates their texts, and
    /// requests achievements when the scaled offset passes a threshold.
    /// </summary>
    void UpdateRecordsLines()
    {
        if (m_body == null)
        {
            if (m_game.GetRagdoll() != null)
            {
                m_body = m_game.GetRagdoll().mainBody.gameObject;
                m_bodyRigidbody = m_body.GetComponent<Rigidbody2D>();
            }
            return;
        }
        
        m_currentPos = m_body.transform.position;
        if (m_currentPos.y > m_topRecord)
        {
            m_isTopRecord = true;
            // Once the body is past the best, the record line marks the same spot, so the current
            // line is hidden to avoid a duplicate. UpdateCurrentPos will show it again next frame
            // while the body is above the start area.
            m_topRecord = m_currentPos.y;
            float offsetY = m_topRecord - m_startRecPoint.y;
            m_topText.text = RecordToString(m_topRecord - m_startRecPoint.y);

            if (m_currTopLine.activeSelf)
                m_currTopLine.SetActive(false);
            // Example: a new top at y = 63.4 gives an offset of 60, which is 52.5 after scaling.
            // That passes ACH_DIST_RECORD (50) but not ACH_DIST_RECORD_2 (350).
            if (offsetY * SCALER > ACH_DIST_RECORD && GameSave.IsSteamAchievementOpened(39) == false && topSent == false)
            {
                topSent = true;
                GameSave.OpenSteamAchievement(39);

            }
            if (offsetY * SCALER > ACH_DIST_RECORD_2 && GameSave.IsSteamAchievementOpened(41) == false && moonSent == false)
            {
                moonSent = true;
                GameSave.OpenSteamAchievement(41);
            }
        }

        // Record lines are moved every frame, whether or not a best changed. Each keeps its
        // recorded value on one axis and follows the camera on the other.
        m_topLine.transform.position = new Vector3(m_cameraTransform.position.x, m_topRecord, 0);

        if (m_currentPos.x > m_rightRecord)
        {
            m_isRightRecord = true;
            m_rightRecord = m_currentPos.x;
            float offsetX = (m_rightRecord - m_startRecPoint.x)* SCALER;
            m_rightText.text = RecordToString(m_rightRecord - m_startRecPoint.x);
            if (m_currRightLine.activeSelf)
                m_currRightLine.SetActive(false);

            if (offsetX > ACH_DIST_RECORD && GameSave.IsSteamAchievementOpened(38) == false && rightSent == false)
            {
                rightSent = true;
                GameSave.OpenSteamAchievement(38);
            }
        }

        m_rightLine.transform.position = new Vector3(m_rightRecord, m_cameraTransform.position.y, 0);

        if (m_currentPos.x < m_leftRecord)
        {
            m_isLeftRecord = true;
            m_leftRecord = m_currentPos.x;
            // This offset is negative for positions left of the edge, so the threshold check uses
            // its absolute value.
            float offsetX = (m_leftRecord + m_startRecPoint.x) * SCALER;
            m_leftText.text = RecordToString(m_leftRecord + m_startRecPoint.x);
            if (m_currLeftLine.activeSelf)
                m_currLeftLine.SetActive(false);

            if (Mathf.Abs(offsetX) > ACH_DIST_RECORD && GameSave.IsSteamAchievementOpened(37) == false && leftSent == false)
            {
                leftSent = true;
                GameSave.OpenSteamAchievement(37);
            }
        }

        m_leftLine.transform.position = new Vector3(m_leftRecord, m_cameraTransform.position.y, 0);
        
        m_prevPos = m_currentPos;
    }

    /// <summary>
    /// Formats a distance as a positive value scaled by SCALER and rounded to one decimal. Whole
    /// numbers get ".0" appended. For example, 16 gives 14, shown as "14.0". 10 gives 8.75, which
    /// Math.Round's default to-even rounding turns into "8.8".
    /// </summary>
    static string RecordToString(float _record)
    {
        string _t = string.Empty;
        double _truncate = Math.Round((double)(Mathf.Abs(_record) * SCALER), 1);
        _t = _truncate.ToString();
        double _d = _truncate - (int)_truncate;
        if(_d == 0)
        {
            _t += ".0";
        }
        return _t;
    }

    /// <summary>
    /// Runs when the m_resetRecords checkbox is ticked in the inspector, then clears the checkbox.
    /// It puts all bests back to the start-area edges or zero, sets the first-start flag, and saves
    /// straight away.
    /// </summary>
    void UpdateResetRecords()
    {
        if(m_resetRecords)
        {
            m_clockwise = 0;
            m_counterClockwise = 0;
            // Zeroing m_prevPos makes UpdateDist treat the next frame as a fresh start, so the
            // distance travelled does not jump.
            m_prevPos.Set(0, 0, 0);
            m_currentPos.Set(0, 0, 0);
            m_resetRecords = false;
            m_topRecord = m_startRecPoint.y;
            m_rightRecord = m_startRecPoint.x;
            m_leftRecord = -m_startRecPoint.x;
            m_counterClockwiseRecord = 0;
            m_clockwiseRecord = 0;
            m_distanceTraveledRecord = 0;
            m_flightTimeRecord = 0;
            m_maxSpeedRecord = 0;
            m_isTopRecord = false;
            m_isLeftRecord = false;
            m_isRightRecord = false;
            m_isDistanceTraveledRecord = false;
            m_isClockwiseRecord = false;
            m_isCounterClockwiseRecord = false;
            m_isMaxSpeedRecord = false;
            m_isFlightTimeRecord = false;
            GameSave.SetDesertFirstStart(true);
            SaveRecords();
        }
    }

    /// <summary>
    /// Removes the language listener in case the component is destroyed while the panel is still
    /// subscribed.
    /// </summary>
    void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= TextUpdate;
    }

    /// <summary>
    /// Prepares a new run. It hides every line, clears all current values and the beaten-record
    /// flags, and drops the body reference so UpdateRecordsLines finds it again. Bests are kept and
    /// saved. Clearing m_recordGUIWasDeleted after DestroyRecordGUI allows the panel to open again
    /// in the next run.
    /// </summary>
    public void Reset()
    {
        m_prevPos.Set(0, 0, 0);
        m_currentPos.Set(0, 0, 0);
        m_currLeftLine.SetActive(false);
        m_currRightLine.SetActive(false);
        m_currTopLine.SetActive(false);
        m_topLine.SetActive(false);
        m_leftLine.SetActive(false);
        m_rightLine.SetActive(false);

        m_clockwise = 0;
        m_counterClockwise = 0;
        m_body = null;
        m_currentTimeToCreateRectordGUI = 0;
        DestroyRecordGUI();
        m_recordGUIWasDeleted = false;

        m_currentTop = m_startRecPoint.y;
        m_currentLeft = -m_startRecPoint.x;
        m_currentRight = m_startRecPoint.x;
        m_currentDistanceTraveled = 0;
        m_currentClockwise = 0;
        m_currentCounterClockwise = 0;
        m_currentMaxSpeed = 0;
        m_currentflightTime = 0;
        isFlight = true;

        m_isTopRecord = false;
        m_isLeftRecord = false;
        m_isRightRecord = false;
        m_isDistanceTraveledRecord = false;
        m_isClockwiseRecord = false;
        m_isCounterClockwiseRecord = false;
        m_isMaxSpeedRecord = false;
        m_isFlightTimeRecord = false;
        SaveRecords();
    }

    /// <summary>
    /// Shows the three record lines, which Start and Reset leave hidden.
    /// </summary>
    public void StartPlay()
    {
        m_topLine.SetActive(true);
        m_leftLine.SetActive(true);
        m_rightLine.SetActive(true);
    }

    public void SaveRecords()
    {
        GameSave.SetRecords(m_topRecord, m_leftRecord, m_rightRecord, m_clockwiseRecord,
            m_counterClockwiseRecord, m_distanceTraveledRecord, m_maxSpeedRecord, m_flightTimeRecord);
    }

    /// <summary>
    /// Rewrites only the translated labels of an existing panel. The numbers filled in by
    /// FillRecordGUI stay as they are. It is called when the panel opens and on every language
    /// change while it is subscribed.
    /// </summary>
    void TextUpdate()
    {
        Transform statList = m_recordGUI.transform.Find("stat");
        statList.Find("height").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("heightRecord");
        statList.Find("left").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("leftRecord");
        statList.Find("right").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("rightRecord");
        statList.Find("totalDist").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("totalDist");
        statList.Find("clockwise").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("clockwise");
        statList.Find("counterClockwise").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("counterClockwise");
        statList.Find("maxSpeed").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("maxSpeed");
        statList.Find("flightTime").Find("left").GetComponentInChildren<Text>().text = Localization.GetText("flightTime");

        statList.Find("height").Find("isRecord").GetComponent<Text>().text = Localization.GetText("newRecord");
        statList.Find("left").Find("isRecord").GetComponent<Text>().text = Localization.GetText("newRecord");
        statList.Find("right").Find("isRecord").GetComponent<Text>().text = Localization.GetText("newRecord");
        statList.Find("totalDist").Find("isRecord").GetComponent<Text>().text = Localization.GetText("newRecord");
        statList.Find("clockwise").Find("isRecord").GetComponent<Text>().text = Localization.GetText("newRecord");
        statList.Find("counterClockwise").Find("isRecord").GetComponent<Text>().text = Localization.GetText("newRecord");
        statList.Find("maxSpeed").Find("isRecord").GetComponent<Text>().text = Localization.GetText("newRecord");
        statList.Find("flightTime").Find("isRecord").GetComponent<Text>().text = Localization.GetText("newRecord");

        m_recordGUI.transform.Find("statText").GetComponent<Text>().text = Localization.GetText("statistics");
        statList.Find("bestText").GetComponent<Text>().text = Localization.GetText("best");
        statList.Find("currentText").GetComponent<Text>().text = Localization.GetText("current");
    }
}
