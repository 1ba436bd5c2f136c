/*
 * Ground movement. A jump or attack request leaves the state first, and more than 0.3 from the
 * floor starts a fall. Otherwise it pushes the goblin along its direction each frame, with the
 * speed capped at maxSpeed.
 */
using UnityEngine;

public class GoblinRun : GoblinBaseState
{
    private Rigidbody2D m_rigBody;
    private bool        m_timeoutCheckWalls;
    private float       m_currentTimeToCheckWalls;
    private float       m_timeToCheckWalls = 1f;
    
    public GoblinRun() : base() { }

    public override void Enter(Goblin goblin)
    {
        base.Enter(goblin);

        m_state = GoblinState.RUN;

        // Cached on Enter, so Update relies on Enter having run first.
        m_rigBody = goblin.GetComponent<Rigidbody2D>();
        goblin.SetAnim(GoblinState.RUN);

        goblin.landed = true;
    }

    public override void Update(Goblin goblin)
    {
        base.Update(goblin);

        if(goblin.needJump == true)
        {
            goblin.ChangeState(GoblinState.JUMP);
            return;
        }

        if(goblin.needAttack == true)
        {
            goblin.ChangeState(GoblinState.ATTACK);
            return;
        }

        if(goblin.DistanceToFloor() > 0.3f)
        {
            goblin.ChangeState(GoblinState.FALL_DOWN);
            return;
        }

        Vector2 directionForce = goblin.direction * goblin.speedOnFloor;

        // Above the cap, velocity is set directly and not pushed further, so speed cannot build up
        // past maxSpeed.
        if(Mathf.Abs(m_rigBody.velocity.magnitude) > goblin.maxSpeed)
        {
            m_rigBody.velocity = goblin.direction * goblin.maxSpeed;
        }
        else
        {
            goblin.SetForce(directionForce);
        }

        goblin.CheckCollisionWithWall();
    }

    public override void Exit(Goblin goblin)
    {
        base.Exit(goblin);
    }
}
