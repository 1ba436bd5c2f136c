/*
 * Lets a gamepad change the Slider on this object while it is the EventSystem selection. A full
 * left or right D-pad press starts a coroutine that, after 0.1 s, moves the value by a tenth of
 * the slider's range in that direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderControllerInput : MonoBehaviour {

    private Slider m_slider;
    private EventSystem m_eventSystem;
    private float m_step = 0.1f;

    private Coroutine m_changeVolCoroutine;

	void Start () {
        m_slider = GetComponent<Slider>();
        m_eventSystem = EventSystem.current;
	}
	
	void Update () {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;
        if (m_eventSystem.currentSelectedGameObject == null) return;
        if (gameObject != m_eventSystem.currentSelectedGameObject.gameObject) return; 

        float delta = Controller.GetAxis("D-PadX");
        // Only exact ±1 counts. While a coroutine is pending, more presses are ignored, so holding
        // the D-pad steps once per 0.1 s. Example: a range of 0–10 gives a step of 1.
        if (delta == 1 || delta == -1)
        {
            m_step = (m_slider.maxValue - m_slider.minValue) * 0.1f;
            if (m_changeVolCoroutine == null)
            {
                m_changeVolCoroutine = StartCoroutine(ChangeVolum(delta));
            }
        }
    }

    IEnumerator ChangeVolum(float _delta)
    {
        yield return new WaitForSeconds(0.1f);
        print(m_step);
        m_slider.value += m_step * _delta;
        m_changeVolCoroutine = null;
    }
}
