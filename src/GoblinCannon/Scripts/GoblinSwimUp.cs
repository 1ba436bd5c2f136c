/*
 * Upward half of the swim cycle. It marks the goblin as having jumped from water, which
 * GoblinAttack reads for an achievement. It goes back to sinking once its 0.6 s timer runs out, or
 * attacks on request.
 */
using UnityEngine;

public class GoblinSwimUp : GoblinBaseState
{
    private float m_swimUpTime = 0.6f;

    public GoblinSwimUp() : base() { }

    public override void Enter(Goblin goblin)
    {
        base.Enter(goblin);

        m_state = GoblinState.SWIM_UP;
        goblin.jumpedFromWater = true;

        goblin.SetAnim(GoblinState.SWIM_UP);
    }

    public override void Update(Goblin goblin)
    {
        base.Update(goblin);
        
        // The timer is checked before attack, so an expired timer wins over a pending attack that
        // frame.
        m_swimUpTime -= Time.deltaTime;
        if(m_swimUpTime < 0f)
        {
            goblin.ChangeState(GoblinState.SWIM_DOWN);
            return;
        }

        if(goblin.needAttack == true)
        {
            goblin.animator.SetBool("swim", false);
            goblin.ChangeState(GoblinState.ATTACK);
            return;
        }

        goblin.UpdateAngle();

        goblin.CheckCollisionWithWall();
    }

    public override void Exit(Goblin goblin)
    {
        base.Exit(goblin);
    }
}
