/*
 * Implements a rotating mount that owns one or two m_Axe children and their progress circles. Init
 * runs only once, whether it is called from Start or from outside. It derives the turn direction
 * from the sign of m_rotationSpeed, gives both axes the absolute speed with 0 and 180 degree
 * offsets, and syncs the direction indicator. PlayMode and BuildingMode are forwarded to the axes,
 * and to the second axe only when InitLevel 2 has activated it.
 */
using UnityEngine;

public class m_AxeHolder : BaseWeapon
{
    private m_Axe m_axe1;
    private m_Axe m_axe2;

    private Animator m_rotationDirection;

    private float m_direction = -1;

    private bool m_inited;

    private CircleProgressor m_progressor1;
    private CircleProgressor m_progressor2;

    protected override void Start()
    {
        Init();
    }

    public void Init()
    {
        if (m_inited)
        {
            return;
        }
        m_inited = true;

        m_axe1 = transform.Find("m_axe_rotatable/axe_1").GetComponent<m_Axe>();
        m_axe2 = transform.Find("m_axe_rotatable/axe_2").GetComponent<m_Axe>();

        // The second axe stays inactive until level 2, yet it is still initialised below so it is
        // ready when enabled.
        m_axe2.gameObject.SetActive(false);

        base.Start();
        m_direction = Mathf.Sign(m_rotationSpeed);

        m_progressorLayer = "WeaponsDungeonBack";
        
        m_progressor1 = transform.Find("m_axe_rotatable/circle_progressor1").GetComponent<CircleProgressor>();
        m_progressor2 = transform.Find("m_axe_rotatable/circle_progressor2").GetComponent<CircleProgressor>();

        m_axe1.Init(m_damage, m_maxAmmo, m_attackDelay, Mathf.Abs(m_rotationSpeed), 0, m_progressor1);
        m_axe2.Init(m_damage, m_maxAmmo, m_attackDelay, Mathf.Abs(m_rotationSpeed), 180, m_progressor2);

        if (!m_isInMouse)
        {
            // Progress circles of a holder not being dragged by the mouse get sorting order 21.
            m_progressor1.SetLayer(m_progressorLayer, 21);
            m_progressor2.SetLayer(m_progressorLayer, 21);
        }

        m_rotationDirection = transform.Find("rotation_dirrection").GetComponent<Animator>();

        m_rotationDirection.SetBool("clockwise", m_direction == -1);

        // Two flips leave direction and speed sign unchanged while pushing the direction to both
        // axes and the animator. For example, speed -200 gives direction -1. The first call sets
        // it to 1 and speed to 200, and the second restores -1 and -200.
        ChangeDirection();
        ChangeDirection();
    }

    public override void PlayMode()
    {
        base.PlayMode();
        m_axe1.PlayMode();
        if (m_axe2.gameObject.activeSelf)
        {
            m_axe2.PlayMode();
        }

        // The rotation direction indicator is visible only in building mode.
        m_rotationDirection.gameObject.SetActive(false);
    }

    public override void BuildingMode()
    {
        base.BuildingMode();
        m_axe1.BuildingMode();
        if (m_axe2.gameObject.activeSelf)
        {
            m_axe2.BuildingMode();
        }

        m_rotationDirection.gameObject.SetActive(true);
        m_rotationDirection.SetBool("clockwise", m_direction == -1);
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;

        switch (m_lvl)
        {
            // Level 1 has a single axe with its weight shown. Level 2 shows both axes without
            // weights, plus the second progress circle and the matching outline. Other levels
            // change nothing.
            case 1:
                {
                    m_axe1.SetWeightVisible(true);

                    m_axe2.gameObject.SetActive(false);

                    transform.Find("m_axe_rotatable/circle_progressor2").gameObject.SetActive(false);

                    m_objForOutline.transform.Find("lvl1").gameObject.SetActive(true);
                    m_objForOutline.transform.Find("lvl2").gameObject.SetActive(false);

                    break;
                }
            case 2:
                {
                    m_axe1.SetWeightVisible(false);
                    m_axe2.SetWeightVisible(false);

                    m_axe2.gameObject.SetActive(true);

                    transform.Find("m_axe_rotatable/circle_progressor2").gameObject.SetActive(true);

                    m_objForOutline.transform.Find("lvl1").gameObject.SetActive(false);
                    m_objForOutline.transform.Find("lvl2").gameObject.SetActive(true);

                    break;
                }
        }
    }

    public void ChangeDirection()
    {
        // Flips direction and the sign of m_rotationSpeed together, and passes the new direction
        // to both axes for their next PlayMode.
        m_direction *= -1;

        m_rotationDirection.GetComponent<Animator>().SetBool("clockwise", m_direction == -1);

        m_axe1.direction = m_direction;
        m_axe2.direction = m_direction;

        m_rotationSpeed *= -1;
    }

    public override void SetProgressorLayer(string _layerName)
    {
        // Looks up both progress circles again instead of using the cached fields.
        transform.Find("m_axe_rotatable/circle_progressor1").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
        transform.Find("m_axe_rotatable/circle_progressor2").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }

    public override void ResetProgressorLayer()
    {
        // While the holder is being dragged by the mouse, its progressor layers are left as they
        // are.
        if (m_isInMouse)
        {
            return;
        }
        m_progressor1.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
        m_progressor2.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }
}
