/*
 * Flight state that hands off to turning within 3 units of the floor. It goes to attack only when
 * the floor is farther than that, and turns when a saw is below. A gravity change makes it fall.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoblinFlyToAttack : GoblinBaseState
{
    private bool                        m_needUpdateAngle;
    private List<RaycastHit2D>          m_hits;

    public GoblinFlyToAttack() : base() { }

    public override void Enter(Goblin goblin)
    {
        base.Enter(goblin);

        m_state = GoblinState.FLY_TO_ATTACK;
    }

    public override void Update(Goblin goblin)
    {
        base.Update(goblin);

        if(m_isGravityChanged == true)
        {
            goblin.ChangeState(GoblinState.FALL_DOWN);
            return;
        }

        Vector3 side = goblin.transform.right;
        Vector3 top = side;
        top *= -1f;
        Debug.DrawLine(goblin.transform.position, goblin.transform.position + side, Color.black);
        Debug.DrawLine(goblin.transform.position, goblin.transform.position + top, Color.red);

        // Distance is checked before the attack request, so near the floor turning wins over
        // attacking.
        if(goblin.DistanceToFloor() <= 3f)
        {
            goblin.ChangeState(GoblinState.CHANGE_ANGLE);
        }
        else if(goblin.needAttack == true)
        {
            goblin.ChangeState(GoblinState.ATTACK);
        }
        else if(goblin.IsSawUnderGoblin() == true)
        {
            goblin.ChangeState(GoblinState.CHANGE_ANGLE);
            return;
        }
    }

    public override void Exit(Goblin goblin)
    {
        base.Exit(goblin);
    }
}
