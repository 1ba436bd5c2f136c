/*
 * Runs once when a goblin reaches the ragdoll part or box it targets, in hand mode first updating
 * several achievements. It then makes the goblin a child of the target and removes its Rigidbody2D
 * so it rides along instead of simulating. Next it places the goblin at a local offset chosen by
 * the target's part type and turns it to face the part. Last, it moves the goblin's sprites onto
 * the "Ragdoll" sorting layer, shifted by the target's own order so they draw relative to it.
 */
using UnityEngine;

public class GoblinAttack : GoblinBaseState
{
    public GoblinAttack() : base() { }

    public override void Enter(Goblin goblin)
    {
        base.Enter(goblin);

        // The state tag is set after base.Enter, so the gravity-change subscription is already in
        // place.
        m_state = GoblinState.ATTACK;

		Attack(goblin);
    }

    public override void Update(Goblin goblin)
    {
        base.Update(goblin);
    }

    public override void Exit(Goblin goblin)
    {
        base.Exit(goblin);
    }

	private void Attack(Goblin goblin)
	{
		// Other states may change the animator speed, so it is put back to normal before the
		// attack animation is triggered.
		goblin.animator.speed = 1f;

		if(GameMode.IsHandMode())
		{
			if(goblin.target.IsBoxPartType() == false)
			{
				// HaveGoblin must be read before RemoveGoblin below drops this goblin from the
				// tracker, or this check could not pass.
				if(Achievement264.HaveGoblin(goblin) == true)
				{
					Achievement265.Goblin();
				}
			}

			Achievement264.RemoveGoblin(goblin, true);
			if(goblin.jumpedFromWater == true && goblin.target.IsBoxPartType() == false && goblin.inWater == false)
			{
				Achievement279.Progress();
			}
		
			if(goblin.target.IsBoxPartType() == false && goblin.target.GetRagdoll().isOnRocket == true && goblin.landed == true)
			{
				Achievement277.Progress(goblin);
			}

			Achievement258.RemoveGoblins(goblin);
		}

        // Parenting first makes every localPosition value below relative to the target part's
        // transform.
        goblin.transform.SetParent(goblin.target.transform);
        goblin.animator.SetTrigger("attack");
		if(GameMode.IsHandMode() == true)
		{
			Game.instance.GetHMWaterPool().GetComponent<WaterPool>().RemoveGoblin(goblin.gameObject);
		}

        // Without the body, physics no longer moves the goblin, so it follows the parent's
        // transform alone.
        Object.Destroy(goblin.GetComponent<Rigidbody2D>());
        // localScale.x is +1 or -1, as set by the cannon, so the goblin faces along the part's up
        // axis or against it.
        goblin.transform.right = goblin.target.transform.up * goblin.transform.localScale.x;

        // Starts from the goblin's current position in the target's local space, and only some
        // components are replaced below.
        Vector3 attackPos = goblin.transform.localPosition;
        RagdollPart part = goblin.target.GetComponent<RagdollPart>();

        switch(part.GetPartType())
        {
            case RagdollPart.T_BODY_0:
            case RagdollPart.T_HEAD:
            case RagdollPart.T_BODY_1:
            case RagdollPart.T_BODY_2:
            {
                // Ragdoll parts keep the local y and take a fixed x depth per part group.
                attackPos.x = -0.15f;
                break;
            }
            case RagdollPart.T_ARM_L_0:
            case RagdollPart.T_ARM_L_1:
            case RagdollPart.T_ARM_R_0:
            case RagdollPart.T_ARM_R_1:
            {
                attackPos.x = -0.1f;
                break;
            }
            case RagdollPart.T_LEG_L_0:
            {
                attackPos.x = -0.2f;
                break;
            }
            case RagdollPart.T_LEG_L_1:
            case RagdollPart.T_LEG_R_0:
            case RagdollPart.T_LEG_R_1:
            {
                attackPos.x = -0.3f;
                break;
            }
            case RagdollPart.T_BOX_1:
            case RagdollPart.T_BOX_2:
            case RagdollPart.T_BOX_3:
            case RagdollPart.T_BOX_4:
            {
                // Box parts keep the direction from the box centre but at a fixed distance, e.g.
                // (0.3, 0.4) becomes (0.6, 0.8) * 0.4 = (0.24, 0.32).
                attackPos.Normalize();
                attackPos *= 0.4f;
                break;
            }
            default:
                break;
        }

        if(part.IsBoxPartType() == false)
        {
            // Mirrors the depth for a flipped goblin, e.g. -0.15 with scale -1 becomes 0.15.
            attackPos.x *= goblin.transform.localScale.x;
        }

        if(part.IsBoxPartType() == false)
        {
            PolygonCollider2D collider = goblin.target.GetComponent<PolygonCollider2D>();
            // If y lies past half the collider's bounds height, it is pulled in to a quarter of
            // that height with the same sign. For example, height 1 and y -0.7 gives -0.25.
            if(Mathf.Abs(attackPos.y) > collider.bounds.size.y / 2f)
            {
                if(attackPos.y > 0f)
                    attackPos.y = (collider.bounds.size.y / 2f) * 0.5f;
                else
                    attackPos.y = -(collider.bounds.size.y / 2f) * 0.5f;
            }
        }
            
        goblin.transform.localPosition = attackPos;
        
        if(part.IsBoxPartType() == true)
        {
            // For boxes only, measures the angle between the goblin-to-box vector and the goblin's
            // local down axis. The z rotation is corrected only when that angle exceeds 5 degrees.
            Vector2 goblinRight = goblin.transform.parent.position - goblin.transform.position;
            Vector2 right = goblin.transform.TransformVector(new Vector3(0f, -1f));
            float angle = HandyFunctions.AngleBetweenVector(goblinRight, right);
            if(Mathf.Abs(angle) > 5f)
                goblin.transform.eulerAngles = new Vector3(0f, 0f, goblin.transform.eulerAngles.z - angle);
        }

        SpriteRenderer targetSprite = goblin.target.GetComponent<SpriteRenderer>();
        // Some targets carry their sprite on a child under "img" and not on the part itself.
        if(targetSprite == null)
            targetSprite = goblin.target.transform.Find("img").GetComponentInChildren<SpriteRenderer>();

        // The order is added to the prefab's order, not written over it, so each sprite keeps its
        // offset above or below the target. Without a target sprite only the layer changes.
        for(int i = 0; i < goblin.spriteToTop.Count; i++)
        {
            goblin.spriteToTop[i].sortingLayerName = "Ragdoll";
            if(targetSprite)
                goblin.spriteToTop[i].sortingOrder += targetSprite.sortingOrder;

        }
        for(int i = 0; i < goblin.spriteToBot.Count; i++)
        {
            goblin.spriteToBot[i].sortingLayerName = "Ragdoll";
            if(targetSprite)
                goblin.spriteToBot[i].sortingOrder += targetSprite.sortingOrder;
        }
	}
}
