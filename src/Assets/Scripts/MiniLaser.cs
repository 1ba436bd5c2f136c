/*
 * Runs one half of a two-part laser weapon. The half marked main builds a flat quad mesh and a
 * trigger box that reach from its own radius_renderer point to its partner's, and it turns both
 * halves' barrels. In play mode it shows a scaled sprite beam instead of the mesh. The main half
 * watches its own ammo and fades the beam out when the ammo reaches zero, while each attack spends
 * the partner's ammo. MiniLaserManager.AddLaser sets connectedLaser and the main flag, and
 * UpdateRay on the main half needs that partner.
 */
using UnityEngine;

public class MiniLaser : BaseWeapon {
	/// <summary>
	/// True while building, when the mesh quad is drawn; ResetForPlayMode clears it so the sprite
	/// beam takes over.
	/// </summary>
	private bool m_drawRay = true;
	private float m_rayWidth = 0.1f;
	/// <summary>
	/// The four quad corners and the two triangles over them are reused every frame rather than
	/// reallocated.
	/// </summary>
	private Vector3[] m_vertices = new Vector3[4];
	private int[] m_triangles = new int[6];
	private Vector3 m_direction = new Vector3();
	private bool m_destroyConnected = true;
	public GameObject connectedLaser;
	private bool m_main = false;
	/// <summary>
	/// Starting x scale of the sprite beam, restored in each play mode so a beam that has faded
	/// comes back at full width.
	/// </summary>
	private float m_initSizeX;

	private Mesh m_mesh;
	private Vector3 m_start;
	private Vector3 m_end;
	private bool m_rayCreated = false;
	private GameObject m_ray;
	private BoxCollider2D m_sensor;
	private GameObject m_weapon;
	private GameObject m_img;
	private Animator m_anim;
	private CircleProgressor m_circleProgressor;

	/// <summary>
	/// Keeps the sprite shrinking over several frames once ammo is out, until its x scale reaches
	/// zero.
	/// </summary>
	private bool m_needHideLaser = false;
	private bool m_inAttack = false;

	void Start() {
		base.Start();
		m_ray = transform.Find("ray").gameObject;
		m_img = m_ray.transform.Find("img").gameObject;
		// Gives the ray's trigger script a back reference so its hits reach this laser.
		m_ray.GetComponent<MinilaserRay>().SetLaser(this);
		m_sensor = m_ray.GetComponent<BoxCollider2D>();
		m_mesh = m_ray.GetComponent<MeshFilter>().mesh;
		m_weapon = transform.Find("minilaser_animation").gameObject;
		m_initSizeX = m_img.transform.localScale.x;
		m_anim = m_weapon.GetComponent<Animator>();
		m_circleProgressor = transform.Find("minilaser_base").Find("circle_progressor").GetComponent<CircleProgressor>();
		
		m_progressorLayer = "Weapons1Front";
		m_progressorOrderInLayer = 170;
		ResetProgressorLayer();
	}

	public override void InitLevel(int lvl) {
		m_lvl = lvl;

		switch (m_lvl) {
			case 1:
				break;

			case 2:
				// Level 2 doubles damage from the base value, while level 1 leaves m_damage as it
				// is.
				m_damage = m_baseDamage * 2;
				m_gridElement.SetMyPlacementMode(253);
				break;
		}
		m_grid.SetZonesVisible(true, false);
	}

	void Update () {
		base.Update();
		UpdateRay();
	}

	public void SetAsMain() {
		m_main = true;
	}

	private void SetupTriangles() {
		m_triangles[0] = 0;
		m_triangles[1] = 1;
		m_triangles[2] = 2;

		m_triangles[3] = 0;
		m_triangles[4] = 2;
		m_triangles[5] = 3;
	}

	private void UpdateRay() {
		// A negative ammo value leaves the progressor unchanged.
		if (m_ammo >= 0) {
			m_circleProgressor.SetVals(m_ammo, m_maxAmmo);
		}
		if (m_main) {
			if (m_ammo == 0) { // если патроны законичлись погаем луч и анимацию
				if (m_img.transform.localScale.x > 0) {
					m_needHideLaser = true;
					m_anim.SetBool("attack", false);
					SetActiveIdleSound(false);
					connectedLaser.transform.Find("minilaser_animation").gameObject.GetComponent<Animator>().SetBool("attack", false);
				}
			}
			if (m_needHideLaser) { // плавно убираем луч
				// Width drops by 0.2 per second, so a beam at scale 0.5 is gone after 2.5 seconds.
				m_img.transform.localScale = new Vector3(m_img.transform.localScale.x - Time.deltaTime / 5, m_img.transform.localScale.y, m_img.transform.localScale.z);
			} 
			if (m_img.transform.localScale.x <= 0) {
				m_needHideLaser = false;
				m_img.SetActive(false);
			}
		}
		// The main half sets up its triangles and start point on its first update.
		if ((m_main) && (!m_rayCreated)) {
			CreateRay();
		}
		// The mesh is emptied every frame, so non-main halves, and any half in play mode with
		// m_drawRay false, show no quad.
		m_mesh.Clear();
		if (m_main) {
			if (m_drawRay) {
				Vector3 endPos = connectedLaser.transform.Find("radius_renderer").transform.position; // конечная позиция второго лазера
				m_end = this.transform.InverseTransformPoint(endPos); // переводим на область миниса
				m_direction = m_end - m_start; // вектор

				// The quad runs along local x from 0.5 to the length minus 0.5, stopping short of
				// both ends; for a 5-unit gap it spans x 0.5 to 4.5 and y -0.05 to 0.05.
				m_vertices[0] = new Vector3(0.5f, -m_rayWidth / 2, 0);
				m_vertices[1] = new Vector3(0.5f, m_rayWidth / 2, 0);
				m_vertices[2] = new Vector3(m_direction.magnitude - 0.5f, m_rayWidth / 2, 0);
				m_vertices[3] = new Vector3(m_direction.magnitude - 0.5f, -m_rayWidth / 2, 0);

				m_mesh.vertices = m_vertices;
				m_mesh.triangles = m_triangles;

				// Degrees of the direction plus this object's own z rotation; a half mirrored by
				// negative x scale uses 360 minus that.
				float angle = Mathf.Atan2(m_direction.y, m_direction.x) * 180 / Mathf.PI + this.transform.eulerAngles.z;
				if (this.transform.localScale.x < 0) {
					angle = 360 - angle;
				}
				m_weapon.transform.eulerAngles = new Vector3(0, 0, angle);
				m_objForOutline.transform.Find("rotating").eulerAngles = new Vector3(0, 0, angle);
				// Later calls override earlier ones, so the partner ends at angle + 180 when both
				// or neither half has x scale -1, and at angle when exactly one does.
				if (this.transform.localScale.x == -1) {
					connectedLaser.GetComponent<MiniLaser>().RotateOn(angle);
				} else {
					connectedLaser.GetComponent<MiniLaser>().RotateOn(angle + 180);
				}

				if (connectedLaser.transform.localScale.x == -1) {
					connectedLaser.GetComponent<MiniLaser>().RotateOn(angle);
				}
				if (this.transform.localScale.x == -1) {
					if (connectedLaser.transform.localScale.x == -1) {
						connectedLaser.GetComponent<MiniLaser>().RotateOn(angle + 180);
					}
				}

				m_ray.transform.eulerAngles = new Vector3(0, 0, angle);
				// The box is as long as the gap and offset by half of it, so it covers the ray
				// from its origin to the partner.
				m_sensor.size = new Vector2(m_direction.magnitude, m_sensor.size.y);
				m_sensor.offset = new Vector2(m_direction.magnitude / 2, 0);
			}
		}
	}

	public void RotateOn(float angle) {
		m_weapon.transform.eulerAngles = new Vector3(0, 0, angle);
		m_objForOutline.transform.Find("rotating").eulerAngles = new Vector3(0, 0, angle);
	}

	protected override void ResetForBuildingMode() {
		m_anim.SetBool("attack", false);
		m_img.SetActive(false);
		m_drawRay = true;
		m_circleProgressor.SetVals(1, 1);
		SetActiveIdleSound(false);
	}

	protected override void ResetForPlayMode() {
		m_anim.SetBool("attack", true);
		SetActiveIdleSound(true);
		if (m_main) {
			m_img.SetActive(true);
			// Reads the trigger size computed while building; the length is the gap minus 1 to
			// match the 0.5 inset at each end of the mesh, centred at half the gap.
			m_img.transform.localScale = new Vector3(m_initSizeX, (m_sensor.size.x * 1) - 1, m_img.transform.localScale.z);
			m_img.transform.localPosition = new Vector3(m_sensor.size.x / 2, 0, 0);
		}
		m_drawRay = false;

		GameObject blok = m_grid.GetBlock();
        if (blok && m_main) {
			if (transform.parent == blok.transform || connectedLaser.transform.parent == blok.transform) {
          		Achievement103.IncMinilasersCount();
			}
        }

	}

	public override void Place() {
		if (m_main && !m_rayCreated) {

		}
	}

	public void CreateRay() {
		// The flag is set before the nested UpdateRay call so that call does not enter CreateRay
		// again.
		m_rayCreated = true;
		Vector3 startPos = transform.Find("radius_renderer").localPosition; // начальная точка
		m_start = startPos;
		SetupTriangles();
		UpdateRay();
	}

	public bool GetDestroyConnected() {
		return m_destroyConnected;
	}
	public void ResetDestroyConnected() {
		m_destroyConnected = false;
	}

	public GameObject GetConnectedPart() {
		return connectedLaser;
	}

	public void SetActiveIdleSound(bool value) {
		if (value) {
			// Only the main half starts the idle loop, so a pair plays one sound, while any half
			// can stop its own.
			if ((_audioSource != null) && m_main) {
				SoundManager.SetIdleSound(_audioSource, WeaponSoundType.LASER_WALL_IDLE, 0.1f, false, 1f);
			}
		} else {
			if ((_audioSource != null) && _audioSource.isPlaying) {
				_audioSource.Stop();
			}
		} 
	}

	override protected void Attack(RagdollPart _part, float distance) {
		base.Attack(_part, distance);
		// Each attack spends one round of the partner's ammo, not this half's.
		connectedLaser.GetComponent<MiniLaser>().m_ammo -= 1;
	}


	override public void SetProgressorLayer(string _layerName) {
		base.SetProgressorLayer(_layerName);
		// The check reads the stored layer, not the one passed in; with Weapons1Front the order
		// rises by 100.
		if (m_progressorLayer == "Weapons1Front") {
			transform.Find("minilaser_base").Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer + 100);
		} else {
			transform.Find("minilaser_base").Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
		}
	}

	override public void ResetProgressorLayer() {
		base.ResetProgressorLayer();
		// While the weapon is held by the mouse, the progressor keeps its current layer.
		if (m_isInMouse) {
			return;
		}
		m_circleProgressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
	}
}
