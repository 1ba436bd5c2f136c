/*
 * Changes global gravity to one of four directions when it is fired, either by touch in hand mode
 * or by a sensor calling On. It then runs a timed cycle: working for m_workTime, reloading for
 * m_reloadTime, then ready again. Update drives the cycle through UpdateWork and UpdateReload,
 * which take the selector from On to Reloading to Off, and the animator's "state" integer follows
 * each step. The static GravityManager.lastGravityChanger is shared by all selectors. Reloading
 * and a normal Off restore downward gravity only if this selector is still the last changer, while
 * building mode and the static RemoveGravityEffect reset it unconditionally.
 */
using System.Collections.Generic;
using UnityEngine;

public class GravitySelector : BaseWeapon, GravityChanger
{

    [Space(20)]
    [SerializeField]
    private float m_workTime = 5.0f;
    [SerializeField]
    private float m_reloadTime = 1.0f;
    [SerializeField]
    private List<GameObject> m_workingIndicator = new List<GameObject>();
    [SerializeField]
    private GameObject m_art;

    private float m_currentWorkTime = 0;
    private float m_currentReloadTime = 0;
    /// <summary>
    /// Index 0–3 into UP, RIGHT, DOWN, LEFT, as used by On's switch, and kept in step with
    /// m_rotationSpeed.
    /// </summary>
    private int m_direction = 0;
    private GameObject m_indicator;
    private int m_currentIndicatorIndex = 0;
    private Animator m_anim;
    private bool m_isOn = false;
    private bool m_isReloading = false;
    private GravityEffect m_gravityEffect;

    /// <summary>
    /// Values written to the animator's "state" integer parameter.
    /// </summary>
    private const int HIDE = 1;
    private const int RELOADING = 2;
    private const int SHOW = 3;
    private const int READY = 4;
    private bool m_inited = false;
    protected override void Start()
    {
        Init();
    }

    public void Init()
    {
        if (m_inited)
            return;
        base.Start();
        // The indicator is found under m_art, so it turns with the art unless reset, as
        // ChangeDirrection does.
        m_indicator = m_art.transform.Find("indicator").gameObject;
        m_indicator.SetActive(false);
        m_anim = transform.Find("m_gravitation").GetComponent<Animator>();
        m_gravityEffect = GameObject.Find("GravityEffect").GetComponent<GravityEffect>();
        m_art.transform.eulerAngles = new Vector3(0, 0, m_rotationSpeed);
        // The art's z angle is the direction times -90, so dividing by -90 recovers the index:
        // -180 degrees gives 2 (DOWN), -270 gives 3 (LEFT), 0 gives 0 (UP).
        m_direction = ((int)m_rotationSpeed) / (-90);
        m_objForOutline.transform.eulerAngles = m_art.transform.eulerAngles;
        m_mouseIcon = transform.Find("mouseButtonIcon").gameObject;
        m_mouseIcon.SetActive(false);
    }

    GameObject m_mouseIcon;

    bool m_handModeSelected = false;

    void UpdateMouseIcon()
    {
        if (m_handModeSelected)
        {
            // While selected, the icon follows the mouse in world space, flattened to z = 0.
            Vector3 pos = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0;
            m_mouseIcon.transform.position = pos;
        }
    }

    protected override void Update()
    {
        base.Update();

        UpdateWork();
        UpdateReload();
        UpdateMouseIcon();

        if (GameMode.IsHandMode() && Game.state == "play")
        {
            Vector3 mousePosition = new Vector3();

            // With no touch the point stays at the origin; only the first touch is used.
            if (Input.touchCount > 0)
                mousePosition = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.GetTouch(0).position);

            mousePosition.z = transform.position.z;
            
            // The collider is switched on just for the bounds test below and off again at the end
            // of this block, because Collider2D bounds are empty while it is disabled.
            BoxCollider2D m_collider = GetComponent<BoxCollider2D>();
            m_collider.enabled = true;

            if (!GUIManager.instance.isHandModeWeaponsGUIShowing && m_collider.bounds.Contains(mousePosition))
            {
                // The selection highlight and icon change only on the transition into hover, not
                // every frame.
                if(!m_handModeSelected)
                {
                    m_handModeSelected = true;
                    m_gridElement.ShowSelection();
                    m_mouseIcon.SetActive(true);
                }

                bool mouseDown = false;
                mouseDown = Input.touchCount > 0;

                // Any active touch over the selector fires it; On itself ignores repeat calls
                // while working or reloading.
                if (mouseDown)
                {
                    On();
                    Achievement309.Complete();
                }
            }
            else
            {
                // Leaving the bounds clears the selection once.
                if(m_handModeSelected)
                {
                    m_handModeSelected = false;
                    m_gridElement.HideSelection();
                    m_mouseIcon.SetActive(false);
                }
            }
            m_collider.enabled = false;
        }
    }

    public void ChangeDirrection()
    {
        // Cycles 0→1→2→3→0. For example, from 1 it goes to 2, giving -180 degrees, and from 3 it
        // wraps to 0, giving 0 degrees.
        m_direction++;
        if (m_direction > 3)
            m_direction = 0;
        m_rotationSpeed = m_direction * (-90);
        m_art.transform.eulerAngles = new Vector3(0, 0, m_rotationSpeed);
        // Keeps the indicator upright in world space while the art turns.
        m_indicator.transform.eulerAngles = new Vector3(0, 0, 0);
        m_objForOutline.transform.eulerAngles = m_art.transform.eulerAngles;
    }

    public override void BuildingMode()
    {
        m_handModeSelected = false;
        base.BuildingMode();
        // Off(true) restores gravity even if another selector changed it last, and leaves the
        // animator state to the two lines below.
        Off(true);
        m_currentWorkTime = 0;
        m_currentReloadTime = 0;
        m_isOn = false;
        m_isReloading = false;
        m_anim.SetTrigger("force_show");
        m_anim.SetInteger("state", SHOW);
    }


    public void On()
    {
        // Ignored while working or reloading, so repeated sensor or touch calls don't restart the
        // cycle.
        if (m_isOn || m_isReloading)
            return;
        m_isOn = true;
        // A ragdoll already in zero gravity triggers p_game.ReduceZeroG before gravity is
        // redirected.
        if (m_ragdoll.GetInZeroG())
        {
            p_game.ReduceZeroG();
        }

        SoundManager.PlayGravity(_audioSource, 1f);
        // Registering as the last changer lets Reloading and Off later tell whether gravity is
        // still theirs to restore.
        GravityManager.lastGravityChanger = this;

        switch (m_direction)
        {
            case 0:
                GravityManager.instance.ChangeGravity(GravityDirection.UP, true);
                Achievement133.Up();
                break;
            case 1:
                GravityManager.instance.ChangeGravity(GravityDirection.RIGHT, true);
                Achievement133.Right();
                break;
            case 2:
                GravityManager.instance.ChangeGravity(GravityDirection.DOWN, true);
                Achievement133.Down();
                break;
            case 3:
                GravityManager.instance.ChangeGravity(GravityDirection.LEFT, true);
                Achievement133.Left();
                break;
        }

        m_gravityEffect.On(m_direction);
        m_anim.SetInteger("state", HIDE);
        m_indicator.SetActive(true);
    }


    private void Off(bool buildMode = false)
    {
        // Resets the cycle so the next On starts from the first indicator.
        m_currentIndicatorIndex = 0;
        m_isReloading = false;
        // Only the latest changer restores DOWN gravity, so a selector finishing after another one
        // fired leaves the newer direction alone; building mode bypasses this check.
        if (GravityManager.lastGravityChanger == this || buildMode)
        {
            GravityManager.lastGravityChanger = null;
            GravityManager.instance.ChangeGravity(GravityDirection.DOWN, false);
            m_gravityEffect.Off();
        }
        m_workingIndicator.ForEach(delegate (GameObject x)
        {
            x.SetActive(true);
        });
        m_indicator.SetActive(false);
        // In building mode the caller sets the animator state itself.
        if (!buildMode)
            m_anim.SetInteger("state", SHOW);
    }

    private void Reloading()
    {
        // Entered from UpdateWork when the work time is used up; UpdateReload later calls Off to
        // finish the cycle.
        m_isOn = false;
        m_isReloading = true;
        if (GravityManager.lastGravityChanger == this)
        {
            GravityManager.lastGravityChanger = null;
            GravityManager.instance.ChangeGravity(GravityDirection.DOWN, false);
            m_gravityEffect.Off();
        }
        m_anim.SetInteger("state", RELOADING);
    }

    private void UpdateWork()
    {
        if (m_isOn)
        {
            m_currentWorkTime += Time.deltaTime;
            // Each indicator stands for an equal slice of the work time. With m_workTime 5 and 5
            // indicators, index 0 hides at 1 s, index 1 at 2 s, and so on, at most one per frame.
            // With an empty list the float division gives infinity, so the test never passes and
            // no index is read.
            if (m_currentWorkTime >= ((m_currentIndicatorIndex + 1) * (m_workTime / m_workingIndicator.Count)))
            {
                m_workingIndicator[m_currentIndicatorIndex].SetActive(false);
                m_currentIndicatorIndex++;
            }
            // At the full work time the timer resets and the selector starts reloading, which
            // stops UpdateWork until the next On.
            if (m_currentWorkTime >= m_workTime)
            {
                m_currentWorkTime = 0;
                Reloading();
            }
        }
    }

    private void UpdateReload()
    {
        if (m_isReloading)
        {
            m_currentReloadTime += Time.deltaTime;
            // After m_reloadTime has passed, Off makes the selector ready again.
            if (m_currentReloadTime >= m_reloadTime)
            {
                m_currentReloadTime = 0;
                Off();
            }
        }
    }


    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
    }

    public static void RemoveGravityEffect()
    {
        // Resets gravity to DOWN and turns the effect off without checking which selector changed
        // it last, and clears the shared last-changer reference.
        GravityManager.lastGravityChanger = null;
        GravityManager.instance.ChangeGravity(GravityDirection.DOWN, false);
        GameObject.Find("GravityEffect").GetComponent<GravityEffect>().Off();
    }
}
