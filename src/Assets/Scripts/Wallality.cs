/*
 * Shows the wall fatality. Create marks the wall or block the ragdoll hit, then points and places
 * an animated sign at it. It slows the game for 0.3 seconds, then restores the speed and spawns
 * the title text. A hit block is moved with all its children onto the fatality layer, and
 * OnDestroy sets it back to Default.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Фатальность Об Стену.
/// </summary>
public class Wallality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_text;

    private GameObject m_sign;
    private GameObject m_block;
    private Ragdoll m_ragdoll;
    private Animator m_signAnimator;

    protected AudioSource _audioSource;

    private void Start()
    {
        transform.position = Vector3.zero;
        _audioSource = gameObject.GetComponent<AudioSource>();
    }

    void OnDestroy()
    {
        // Unity's bool check on m_block is false when no block was hit or the block has already
        // been destroyed. The block goes to Default, not to whatever layer it had before.
        if (m_block)
        {
            ChangeLayer(m_block, "Default");
        }
    }

    /// <summary>
    /// Создать и выбрать какой из стен отлетаем
    /// </summary>
    /// <param name="_wall"></param>
    public void Create(GameObject _wall)
    {
        m_sign = transform.Find("wallality_sign").gameObject;
        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();

        m_signAnimator = m_sign.transform.Find("wallality_sign_animation").gameObject.GetComponent<Animator>();

        Vector3 spawnPos = m_ragdoll.GetPos();
        // Blocks are told apart from border walls only by the clone name.
        if (_wall.gameObject.name == "block(Clone)")
        {
            m_block = _wall;

            ChangeLayer(_wall, "fatality");

            BoxCollider2D blockColl = m_block.GetComponent<BoxCollider2D>();

            //Анимации для сигнов на блоках
            if (m_ragdoll.GetPos().x > blockColl.bounds.max.x) { m_signAnimator.SetTrigger("right"); m_sign.transform.localScale = new Vector3(-1, 1, 1); }
            // Each bound test is checked on its own, so a ragdoll off a corner fires two triggers.
            // Left of the block uses the right animation unmirrored; right of it uses the mirrored
            // one.
            if (m_ragdoll.GetPos().x < blockColl.bounds.min.x) { m_signAnimator.SetTrigger("right"); }
            if (m_ragdoll.GetPos().y > blockColl.bounds.max.y) { m_signAnimator.SetTrigger("bottom"); }
            if (m_ragdoll.GetPos().y < blockColl.bounds.min.y) { m_signAnimator.SetTrigger("top"); }

            m_sign.transform.localPosition = new Vector3(m_block.transform.position.x + 0.5f, m_block.transform.position.y - 0.5f, 0);
        }
        else
        {
            // Border walls are picked by fixed coordinates (x at least 9 or at most -9, y at least
            // 4 or at most -4). The sign moves 1.5 inward from the wall on that axis and keeps the
            // ragdoll's other coordinate. Example: a wall at x 9.5 with the ragdoll at (8.2, 1)
            // puts the sign at (8, 1). A wall inside those limits matches nothing, and the sign
            // stays at the ragdoll's position.
            if (_wall.transform.position.x >= 9)
            {
                transform.Find("wall_right").gameObject.SetActive(true);
                m_signAnimator.SetTrigger("right");
                spawnPos.x = _wall.transform.position.x - 1.5f;
            }

            if (_wall.transform.position.x <= -9)
            {
                transform.Find("wall_left").gameObject.SetActive(true);
                m_signAnimator.SetTrigger("right");
                m_sign.transform.localScale = new Vector3(-1, 1, 1);
                spawnPos.x = _wall.transform.position.x + 1.5f;
            }

            if (_wall.transform.position.y >= 4)
            {
                transform.Find("wall_top").gameObject.SetActive(true);
                m_signAnimator.SetTrigger("top");
                spawnPos.y = _wall.transform.position.y - 1.5f;
            }

            if (_wall.transform.position.y <= -4)
            {
                transform.Find("wall_bot").gameObject.SetActive(true);
                m_signAnimator.SetTrigger("bottom");
                spawnPos.y = _wall.transform.position.y + 1.5f;
            }

            m_sign.transform.localPosition = spawnPos;

        }

        // ResetTimeSpeed undoes the slow motion after a 0.3-second wait, and the text follows 0.5
        // seconds later.
        Game.instance.SetSpeed(0.3f);
        StartCoroutine(ResetTimeSpeed());

        FatalitySound.PlayFatalitySound(FatalitySoundType.WALLALITY_SHOW, _audioSource, 1, true, 1);


    }

    private void ChangeLayer(GameObject _parent, string _layer)
    {
        // Recursive, so every descendant gets the layer, not just the direct children.
        _parent.layer = LayerMask.NameToLayer(_layer);

        for (int i = 0; i < _parent.transform.childCount; i++)
        {
            ChangeLayer(_parent.transform.GetChild(i).gameObject, _layer);
        }
    }

    IEnumerator ResetTimeSpeed()
    {
        yield return new WaitForSeconds(0.3f);

        Game.instance.SetSpeed(1f);

        yield return new WaitForSeconds(0.5f);
        CreateText();

        yield return new WaitForSeconds(0.5f);

    }

    void CreateText()
    {
        var text = Instantiate(m_text);
        text.transform.position = Vector3.zero;

        FatalitySound.PlayFatalitySound(FatalitySoundType.WALLALITY_TEXT, null, 1, true, 1);
        FatalityName.instance.PlayFatalityName(36);
    }
}
