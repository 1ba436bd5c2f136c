/*
 * Sinking half of the swim cycle. It turns to SWIM_UP within 2.5 of the floor or over a saw, and
 * attacks on request after clearing the animator's "swim" flag.
 */
using UnityEngine;

public class GoblinSwimDown : GoblinBaseState
{
    public GoblinSwimDown() : base() {}

    public override void Enter(Goblin goblin)
    {
        base.Enter(goblin);

        m_state = GoblinState.SWIM_DOWN;

        goblin.SetAnim(GoblinState.SWIM_DOWN);

		goblin.landed = true;
    }

    public override void Update(Goblin goblin)
    {
        base.Update(goblin);

        if(goblin.needAttack == true)
        {
            // The flag is cleared before the state change so the attack animation is not held in
            // the swim pose.
            goblin.animator.SetBool("swim", false);
            goblin.ChangeState(GoblinState.ATTACK);
            return;
        }

        if(goblin.DistanceToFloor() <= 2.5f || goblin.IsSawUnderGoblin() == true)
        {
            goblin.ChangeState(GoblinState.SWIM_UP);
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
