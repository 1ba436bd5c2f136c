/*
 * Airborne state near the floor that turns the goblin step by step until its feet point along
 * gravity, and only then lets it land. Each frame a gravity change wins first, then landing, then
 * jump or attack requests, with wall pushes and saws checked after. Once aligned, it stops
 * rotating and waits for the floor to come within 0.3.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GoblinChangeAngle : GoblinBaseState
{
    private bool                        m_needUpdateAngle;
    private bool                        m_canSetOnFloor;
    private List<RaycastHit2D>          m_hits;

    public GoblinChangeAngle() : base() { }

    public override void Enter(Goblin goblin)
    {
        base.Enter(goblin);

        m_state = GoblinState.CHANGE_ANGLE;
    }

    public override void Update(Goblin goblin)
    {
        base.Update(goblin);

        // A gravity change makes the current alignment meaningless, so the goblin falls again.
        if(m_isGravityChanged == true)
        {
            goblin.ChangeState(GoblinState.FALL_DOWN);
            return;
        }

        // Landing needs both closeness and finished alignment from UpdateAngle.
        if(goblin.DistanceToFloor() < 0.3f && m_canSetOnFloor == true)
        {
            goblin.SetOnFloor();
            return;
        }

        // No return here, so the angle update and the later checks still run this frame.
        if(goblin.needJump == true)
        {
            goblin.ChangeState(GoblinState.JUMP);
        }

        UpdateAngle(goblin);

        if(goblin.needAttack == true)
        {
            goblin.ChangeState(GoblinState.ATTACK);
        }

        goblin.CheckCollisionWithWall();
        bool wasPushed = goblin.CheckCollisionWithWall();
        // A push from a wall gives a kick at half the run force.
        if(wasPushed == true)
        {
            Vector2 directionForce = goblin.direction * goblin.speedOnFloor;
            goblin.SetForce(directionForce / 2f);
        }

        if(goblin.IsSawUnderGoblin() == true)
        {
            goblin.ChangeState(GoblinState.JUMP);
            return;
        }
    }

    public override void Exit(Goblin goblin)
    {
        base.Exit(goblin);
    }

    private void UpdateAngle(Goblin goblin)
    {
        // Once aligned, the orientation is frozen until landing.
        if(m_canSetOnFloor == true)
        {
            return;
        }

        Vector3 gravityDir = Physics2D.gravity.normalized;
        Vector3 side = goblin.transform.right;
        side *= goblin.transform.localScale.x;
        Vector3 top = -goblin.transform.up;
        Vector3 leg = Vector3.zero;
        // Chooses the final right axis for each gravity direction, checking y before x. If gravity
        // is zero, leg stays zero.
        if(gravityDir.y < 0f)
        {
            leg = Vector3.right;
            leg.x *= goblin.transform.localScale.x;
        }
        else if(gravityDir.y > 0f)
        {
            leg = new Vector3(-1f, -0.01f);
            leg.x *= goblin.transform.localScale.x;
        }
        else if(gravityDir.x < 0f)
        {
            leg = Vector3.down;
            leg.y *= goblin.transform.localScale.x;
        }
        else if(gravityDir.x > 0f)
        {
            leg = Vector3.up;
            leg.y *= goblin.transform.localScale.x;
        }

        leg.Normalize();

        Debug.DrawLine(goblin.transform.position, goblin.transform.position + leg, Color.cyan);
        Debug.DrawLine(goblin.transform.position, goblin.transform.position + top, Color.blue);
        Debug.DrawLine(goblin.transform.position, goblin.transform.position + side, Color.black);

        // The new right axis is side plus 0.2 of (side - top), i.e. 1.2 * side + 0.2 * up. That
        // turns the goblin about atan(0.2 / 1.2) ≈ 9.5 degrees a frame, its direction set by
        // localScale.x.
        Vector3 sideTopDiff = side - top;
        Debug.DrawLine(goblin.transform.position + top, goblin.transform.position + top + sideTopDiff, Color.red);
        float sideTopLength = sideTopDiff.magnitude;
        sideTopDiff = sideTopDiff.normalized * (sideTopLength * 0.2f);
        Debug.DrawLine(goblin.transform.position + top, goblin.transform.position + top + sideTopDiff);
        float topAngle = Vector3.Angle(gravityDir, -goblin.transform.up);

        // Within 5 degrees the feet count as pointing along gravity, so the axis snaps to leg and
        // landing is allowed.
        if(Vector3.Angle(gravityDir, -goblin.transform.up) <= 5f)
        {
            goblin.transform.right = leg.normalized * goblin.transform.localScale.x;
            m_canSetOnFloor = true;
        }
        else
        {
            goblin.transform.right = (goblin.transform.position + side + sideTopDiff - goblin.transform.position).normalized * goblin.transform.localScale.x;
            float sideAngle = Vector3.Angle(gravityDir, side);
        }
    }
}
