/*
 * Launches the goblin against gravity on Enter. It then watches frame-to-frame movement and
 * switches to falling once the goblin stops moving against gravity. Checks wait a 0.05 s grace
 * period so the first frame's movement is not taken as the top of the jump.
 */
using UnityEngine;

public class GoblinJump : GoblinBaseState
{
    private float   m_currentFallDownOffset;

    private Vector2 m_prevPos = Vector2.zero;
    private float   m_fallDownOffset = 0.05f;
    
    public GoblinJump() : base() { }

    public override void Enter(Goblin goblin)
    {
        base.Enter(goblin);

        m_state = GoblinState.JUMP;
        goblin.needJump = false;

        Vector2 jumpVector = goblin.jumpVector;
        // Under sideways gravity the jump vector's components are swapped so its larger up part
        // lines up with the new axis.
        if(Physics2D.gravity.x != 0f)
        {
            jumpVector.x = goblin.jumpVector.y;
            jumpVector.y = goblin.jumpVector.x;
        }

        // Vector2 * Vector2 multiplies per component, so only the part against gravity survives.
        // For example, (1, 2) under downward gravity gives (0, 2), and under left gravity the
        // swapped (2, 1) gives (2, 0).
        Vector2 direction = -Physics2D.gravity.normalized * jumpVector;
        direction = direction * goblin.jumpForce;
        goblin.SetForce(direction);
        m_prevPos = goblin.transform.position;

        goblin.SetAnim(GoblinState.JUMP);
        m_currentFallDownOffset = 0f;
		goblin.landed = true;
    }

    public override void Update(Goblin goblin)
    {
        base.Update(goblin);

        // Until more than 0.05 s has passed, no fall check runs, gravity changes included.
        m_currentFallDownOffset += Time.deltaTime;
        if(m_currentFallDownOffset > m_fallDownOffset)
        {
            switch(GravityManager.instance.GetGravityDirection())
            {
                case GravityDirection.DOWN:
                {
                    // With gravity down, no rise since last frame means the top of the jump has
                    // been reached.
                    if(m_prevPos.y >= goblin.transform.position.y)
                    {
                        goblin.ChangeState(GoblinState.FALL_DOWN);
                        return;
                    }
                    break;
                }
                case GravityDirection.UP:
                {
                    if(m_prevPos.y <= goblin.transform.position.y)
                    {
                        goblin.ChangeState(GoblinState.FALL_DOWN);
                        return;
                    }
                    break;
                }
            }

            if(Physics2D.gravity.x != 0f)
            {
                // A positive product means the goblin moved the same way as gravity, i.e. it is
                // coming back.
                if((goblin.transform.position.x - m_prevPos.x) * Physics2D.gravity.x > 0f)
                {
                    goblin.ChangeState(GoblinState.FALL_DOWN);
                    return;
                }
            }

            if(m_isGravityChanged == true)
            {
                goblin.ChangeState(GoblinState.FALL_DOWN);
                return;
            }
        }

        // Updated every frame, so each comparison is against the previous frame only.
        m_prevPos = goblin.transform.position;

        if(goblin.needAttack == true)
        {
            goblin.ChangeState(GoblinState.ATTACK);
        }

        bool wasPushed = goblin.CheckCollisionWithWall();
        if(wasPushed == true)
        {
            Vector2 directionForce = goblin.direction * goblin.speedOnFloor;
            goblin.SetForce(directionForce / 2f);
        }
    }

    public override void Exit(Goblin goblin)
    {
        base.Exit(goblin);
    }
}
