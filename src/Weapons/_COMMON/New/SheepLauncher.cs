/*
 * Launches Sheep one at a time from a loaded slot. Update opens the door when the weapon is in
 * state 3 with no sheep loaded and ammo left, and CreateSheep spawns the next sheep. Attack fires
 * the loaded sheep only once it reports ready, spending ammo and updating the progressor.
 * BuildingMode loads a sheep and clears every sheep launched during play.
 */
using System.Collections.Generic;
using UnityEngine;

public class SheepLauncher : BaseWeapon
{
	public GameObject m_sheepPrefab;

	private Sheep m_currentSheep;
	private bool m_inCreateSheep;
	private Animator m_animator;
	private SimpleProgressor m_progressor;
	private AudioSource m_audioSource;
	List<Sheep> m_launchedSheeps = new List<Sheep>();

	protected override void Start()
	{
		base.Start();
		m_progressor = transform.Find("progressor").GetComponent<SimpleProgressor>();
		m_progressor.SetVals(1, 1);
		m_animator = transform.Find("door_anim").GetComponent<Animator>();

		m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
		WeaponSound.PlaySheepDoor(m_audioSource, 0.9f);
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		ChangeState(2);

		if (m_currentSheep != null && m_currentSheep.isReady)
		{
			m_currentSheep.Attack(_part);
			m_launchedSheeps.Add (m_currentSheep);
			m_currentSheep = null;
			m_ammo--;
			m_progressor.SetVals(m_ammo, m_maxAmmo);
		}
		else
		{
			// With no ready sheep, m_delay is set one second past the normal attack delay.
			m_delay = m_attackDelay + 1f;
		}
	}

	protected override void Update()
	{
		base.Update();

		// m_inCreateSheep stops the door from being triggered on every frame until CreateSheep
		// clears it.
		if(m_state == 3 && m_currentSheep == null && !m_inCreateSheep && m_ammo > 0)
		{
			m_animator.SetTrigger("open");
			WeaponSound.PlaySheepDoor(m_audioSource, 0.9f);
			m_inCreateSheep = true;
		}
	}

	public void CreateSheep()
	{
		m_inCreateSheep = false;
		// Parented to the launcher, which Sheep.Start relies on to find its BaseWeapon.
		m_currentSheep = Instantiate(m_sheepPrefab, m_radiusRenderer.transform.position, new Quaternion(), transform).GetComponent<Sheep>();
	}

	public override void BuildingMode()
	{
		base.BuildingMode();

		if(m_currentSheep == null && !m_inCreateSheep)
		{
			CreateSheep();
		}

		foreach (var sheep in m_launchedSheeps) {
			if (sheep != null) {
				// Sheep.Start unparented the sheep's particles, so they are destroyed separately.
				sheep.DestroyParticle ();
				Destroy (sheep.gameObject);
			}
		}
		m_launchedSheeps.Clear ();

		m_progressor.SetVals(1,1);
	}

	public override void PlayMode()
	{
		base.PlayMode();
		m_delay = m_attackDelay;
	}

	public override void Place()
	{
		if (m_currentSheep != null)
		{
			m_currentSheep.RestoreSpriteLayer();
		}
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		// Only level 2 changes stats; any other level keeps the defaults.
		switch (m_lvl)
		{
		case 1:
			{
				break;
			}
		case 2:
			{
				m_maxAmmoMultipler = 1.5f;
				break;
			}
		}
	}
}
