/*
 * Fades the alpha of a color property on a particle system's material, and on its trail material
 * when one exists, down to zero or back up to the alpha it started with. Init caches the renderer,
 * records the starting alphas and swaps in material copies. Show and Hide only set flags, and
 * Update moves the alpha by 4 units per second each frame until the target is reached.
 */
using UnityEngine;
using System.Linq;

public class DragonMaterialChanger : MonoBehaviour
{
	ParticleSystemRenderer m_renderer;
	ParticleSystem m_ps;
	float m_materialAlpha=1f;
	float m_trailAlpha=1f;
	public bool m_inHide;
	public bool m_inShow;
	public string m_colorName="_TintColor";
	float m_showHideSpeed=4f;
	// Use this for initialization
	void Start()
	{

	}

	public void Init()
	{
		m_ps=GetComponent<ParticleSystem>();
		m_renderer=m_ps.GetComponent<ParticleSystemRenderer>();
		// This is read before the copy is made, so Show restores this value rather than 1.
		// m_trailAlpha stays 1 when there is no trail material.
		m_materialAlpha=m_renderer.material.GetColor(m_colorName).a;
        m_renderer.material = new Material(m_renderer.material);
        if (m_renderer.trailMaterial!=null)
        {
            m_trailAlpha = m_renderer.trailMaterial.GetColor(m_colorName).a;
            m_renderer.trailMaterial = new Material(m_renderer.trailMaterial);
        }

    }

	// Update is called once per frame
	void Update()
	{
		if (m_inHide)
		{
            if (m_renderer == null)
                Init();
			Color c=m_renderer.material.GetColor(m_colorName);
			// At speed 4 a full fade from 1 to 0 takes 0.25 s. At 60 frames per second each frame
			// removes about 0.067, so it takes 15 frames.
			c.a-=Time.deltaTime*m_showHideSpeed;
			if (c.a<0)
				c.a=0f;
			m_renderer.material.SetColor(m_colorName,c);
			float compareAlpha=c.a;

			if (m_renderer.trailMaterial!=null)
			{
				Color c2=m_renderer.trailMaterial.GetColor(m_colorName);
				c2.a-=Time.deltaTime*m_showHideSpeed;
				if (c2.a<0)
					c2.a=0f;
				m_renderer.trailMaterial.SetColor(m_colorName,c2);


				compareAlpha=Mathf.Max(compareAlpha,c2.a);
			}

			// The larger of the two alphas decides, so the object is deactivated only after both
			// materials are fully transparent.
			if (compareAlpha<=0)
			{
				m_inHide=false;
				gameObject.SetActive(false);
			}
		}

		if (m_inShow)
		{
			bool __end=true;
			// Unlike the hide branch, this does not call Init, so Init or an earlier hide frame
			// must already have set m_renderer.
			Color c=m_renderer.material.GetColor(m_colorName);
			c.a+=Time.deltaTime*m_showHideSpeed;
			// The show ends only when the rise overshoots and gets clamped. A value that lands
			// exactly on the target leaves __end false for one more frame.
			if (c.a>m_materialAlpha)
				c.a=m_materialAlpha;
			else
				__end=false;

			m_renderer.material.SetColor(m_colorName,c);

			if (m_renderer.trailMaterial!=null)
			{
				Color c2=m_renderer.trailMaterial.GetColor(m_colorName);
				c2.a+=Time.deltaTime*m_showHideSpeed;
				if (c2.a>m_trailAlpha)
					c2.a=m_trailAlpha;
				else
					__end=false;
				m_renderer.trailMaterial.SetColor(m_colorName,c2);
			}

			if (__end)
				m_inShow=false;
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		m_inShow=true;
		m_inHide=false;
	}

	public void Hide()
	{
		m_inHide=true;
		m_inShow=false;
	}

	public void HideNow()
	{
		// Sets alpha to 0 at once without touching the flags or deactivating the object. The trail
		// receives the main material's color with zero alpha.
		Color c=m_renderer.material.GetColor(m_colorName);
		c.a=0f;
		m_renderer.material.SetColor(m_colorName,c);

		if (m_renderer.trailMaterial!=null)
			m_renderer.trailMaterial.SetColor(m_colorName,c);

	}
}
