/*
 * Each frame copies the current skin's spikality word blood sprite onto the blood renderer inside
 * the word animation.
 */
using UnityEngine;

public class SpikalityWordBloodSwitcher : MonoBehaviour 
{
    private SpriteRenderer m_bloodSprite;

	void Start () 
    {
        m_bloodSprite = transform.Find("spikality_word_animation").Find("text").Find("blood").GetComponent<SpriteRenderer>();
	}

	void LateUpdate () 
    {
        m_bloodSprite.sprite = SkinManager.instance.skin.GetSpikalityWord();
	}
}
