/*
 * Shows a progress bar and label on a menu button by scaling the progress child's x to val/max and
 * writing the numbers into progress_txt. Each public setter calls Init first, so it works even
 * when called before this component's own Start, such as from another object's Start. Init also
 * hides clear_progress, which MouseOver and MouseOut toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonProgress : MonoBehaviour {

    GameObject m_bar;
    Text m_text;

    Transform m_clearProgress;

    void Start()
    {
        Init();
    }

    void Init()
    {
        m_bar = transform.Find("progress").gameObject;
        m_text = transform.Find("progress_txt").GetComponent<Text>();
        m_clearProgress = transform.Find("clear_progress");
        MouseOut();
    }

    void Update()
    {
    }

    public void SetProgress(int val, int max)
    {
        Init();

        // For example, SetProgress(59, 118) writes 59/118 and scales the bar to 0.5. The ratio
        // isn't clamped here, as it is in SetFProgress.
        float scaleVal = (float)val/(float)max;
        m_text.text = "" + val + "/" + max;

        m_bar.transform.localScale = new Vector3(scaleVal, m_bar.transform.localScale.y, m_bar.transform.localScale.z);
    }

    public void SetFProgress(float val, float max)
    {
        Init();

        float scaleVal = val / max;
        // Truncates to one decimal: 123.456 becomes 1234 tenths, shown as 123.4 m. Against a max
        // of 100, the scale 1.23 is then clamped to 1.
        m_text.text = "" + (int)(val * 10) / 10.0f + " m";

        if (scaleVal > 1.0f)
        {
            scaleVal = 1.0f;
        }

        m_bar.transform.localScale = new Vector3(scaleVal, m_bar.transform.localScale.y, m_bar.transform.localScale.z);
    }

    public void SetBarColor(uint color)
    {
        Init();

        m_bar.GetComponent<Image>().color = UIntToColor(color);
    }

    /// <summary>
    /// Bytes are taken from most to least significant as red, green, blue and alpha, each divided
    /// by 255.
    /// </summary>
    Color UIntToColor(uint color)
    {
        float a = (byte)(color >> 24);
        float b = (byte)(color >> 16);
        float c = (byte)(color >> 8);
        float d = (byte)(color >> 0);
        return new Color(a / 255.0f, b / 255.0f, c / 255.0f, d / 255.0f);
    }

    public void MouseOver()
    {
        if (m_clearProgress != null)
        {
            m_clearProgress.gameObject.SetActive(true);
        }
    }

    public void MouseOut()
    {
        if (m_clearProgress != null)
        {
            m_clearProgress.gameObject.SetActive(false);
        }
    }

}
