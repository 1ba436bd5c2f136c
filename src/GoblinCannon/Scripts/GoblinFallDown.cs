/*
 * Free fall after a jump or launch. It goes back to running when gravity changes or the floor is
 * within 0.2. It attacks if asked, moves to the turning state within 3 units, and jumps off a saw
 * only when none of those apply.
 */
using UnityEngine;

public class GoblinFallDown : GoblinBaseState
{
    public GoblinFallDown() : base() { }

    public override void Enter(Goblin goblin)
    {
        base.Enter(goblin);

        m_state = GoblinState.FALL_DOWN;
        goblin.SetAnim(GoblinState.FALL_DOWN);
    }

    public override void Update(Goblin goblin)
    {
        base.Update(goblin);

        // After a gravity change RUN is entered directly. RUN's own check sends the goblin back
        // here if the floor is more than 0.3 away.
        if(m_isGravityChanged == true)
        {
            goblin.ChangeState(GoblinState.RUN);
            return;
        }

        Vector3 side = goblin.transform.right;
        Vector3 top = side;
        top *= -1f;
        Debug.DrawLine(goblin.transform.position, goblin.transform.position + side, Color.black);
        Debug.DrawLine(goblin.transform.position, goblin.transform.position + top, Color.red);

        goblin.CheckCollisionWithWall();
        bool wasPushed = goblin.CheckCollisionWithWall();
        if(wasPushed == true)
        {
            Vector2 directionForce = goblin.direction * goblin.speedOnFloor;
            goblin.SetForce(directionForce / 2f);
        }

        // The tighter 0.2 test must come before the 3 unit test, or a goblin on the ground would
        // be sent to turn.
        if(goblin.DistanceToFloor() <= 0.2f)
        {
            goblin.ChangeState(GoblinState.RUN);
        }
        else if(goblin.needAttack == true)
        {
            goblin.ChangeState(GoblinState.ATTACK);
        }
        else if(goblin.DistanceToFloor() <= 3f)
        {
            goblin.ChangeState(GoblinState.CHANGE_ANGLE);
        }
        else if(goblin.IsSawUnderGoblin() == true)
        {
            goblin.ChangeState(GoblinState.JUMP);
            return;
        }
    }

    public override void Exit(Goblin goblin)
    {
        base.Exit(goblin);
    }
}
