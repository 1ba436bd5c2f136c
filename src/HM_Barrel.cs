/*
 * Drives the hand-mode barrel weapon, which removes itself in other modes. On Attack it buys the
 * weapon, clones the object and has the clone run RealAttack, then hides the original. RealAttack
 * calls Init once, which hides the placement visuals, disables the collider and wires the barrel
 * and holder to the ragdoll. Init moves every sprite to the "FX" layer and raises its order by
 * 140. After RealAttack, the clone's sprites are moved to "Weapons1Back" and the 140 is taken back
 * off, so a sprite at order 5 goes to 145 and returns to 5.
 */
using System.Collections.Generic;
using UnityEngine;

public class HM_Barrel : HM_BaseRangedWeapon {
    private Barrel m_barrel;
    private bool m_activated;
    private bool m_inited;

    protected override void Start(){
        base.Start();

        if(!GameMode.IsHandMode()){
            Destroy(this);
            return;
        }
    }

    public void Init(){
		// Guard keeps the 140 order offset and the barrel setup from being applied twice.
		if(m_inited) return;
		m_inited  = true;

        transform.Find("base").gameObject.SetActive(false);
        transform.Find("quad").gameObject.SetActive(false);
        GetComponent<BoxCollider2D>().enabled = false;

        m_barrel = transform.Find("barrel").GetComponent<Barrel>();
        m_barrel.Init();
        m_barrel.PutOnFront();

        GetComponent<BarrelHolder>().Init();

        m_barrel.transform.localPosition = new Vector3(0, 0, 0);
        m_barrel.SetRagdoll(Game.instance.GetRagdoll());
        GetComponent<BarrelHolder>().SetRagdoll(Game.instance.GetRagdoll());

        ChangeSortingLayer("FX",140);
    }

    public void ChangeSortingLayer(string name, int orderOffset){
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderers.Length; i++) {
            renderers[i].sortingLayerName = name;
            renderers[i].sortingOrder += orderOffset;
        }
    }

    protected override void Update(){
        base.Update();
    }

    protected override void Attack(){
        if(!isCanAttack()) return; 

        // m_activated stays false on the placed original, which is hidden right after cloning, so
        // each buy produces one running clone.
        if(!m_activated && IsCanBeBought()){
            Buy();

            GameObject go = Instantiate(gameObject,transform.position, transform.rotation,null);
            go.GetComponent<HM_Barrel>().RealAttack();
            go.GetComponent<HM_Barrel>().ChangeSortingLayer("Weapons1Back", -140);

            gameObject.SetActive(false);

            HM_WeaponPrice.instance.Hide();
        }
    }

    public void RealAttack(){ 
		Init();
		
		// The activated barrel no longer follows the pointer or aim.
		m_needUpdatePosAndAim = false;
        m_barrel.StartEngine();
        m_activated = true;

        List<SpriteRenderer> renderers = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
        renderers.ForEach(x=>{
            x.sortingLayerName = "Weapons1Back";           
        });

        GetComponent<GridElement>().SetWeaponType((int)WeaponType.Barrel);
    }

    private void OnDestroy() {
    }

    public bool isActive {
        get {
            return m_activated;
        }
    }
}
