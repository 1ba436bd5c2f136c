/*
 * Gravity direction and a single scene-wide manager for it. ChangeGravity writes Physics2D.gravity
 * and raises OnGravityChangeEvent with the new and old directions, which the goblin states
 * subscribe to. GetGravityDirection reads the direction back from the physics vector, not from the
 * stored field. The static instance is only set in Start, so calls made before then find it null.
 */
using UnityEngine;
using System;

public enum GravityDirection
{
    UP,
    DOWN,
    LEFT,
    RIGHT,
    ZERO
}

public class GravityManager : MonoBehaviour
{
    public delegate void OnGravityChanged(GravityDirection newGravity, GravityDirection oldGravity);
    public event OnGravityChanged OnGravityChangeEvent;

    private static GravityManager   m_instance;
    private static GravityChanger   m_lastGravityChanger;

    private GravityDirection        m_direction = GravityDirection.DOWN;

    public static GravityManager instance { get { return m_instance; } }
    public static GravityChanger lastGravityChanger {
        get {
            return m_lastGravityChanger;
        }
        set {
            m_lastGravityChanger = value;
        }
    }

    /// <summary>
    /// Magnitude used for every axis, so DOWN is (0, -9.8), UP is (0, 9.8), LEFT is (-9.8, 0) and
    /// RIGHT is (9.8, 0).
    /// </summary>
    private static float    m_defaultGravity = -9.8f;

    private void Start()
    {
        m_instance = this;
    }

    public void ChangeGravity(GravityDirection direction, bool doAch = false)
    {
        
        // Asking for the current direction does nothing: no event and no achievement.
        if(m_direction != direction)
        {
            Physics2D.gravity = GetGravityVector(direction);
            
            // Raised before m_direction is updated, so m_direction still holds the old value
            // passed as the second argument.
            if(OnGravityChangeEvent != null)
            {
                OnGravityChangeEvent(direction, m_direction);
            }

            m_direction = direction;
            Achievement132.Progress();

            // The extra achievement needs the flag, hand mode, and a ragdoll with at least 4
            // balloons.
            if(doAch == true && GameMode.IsHandMode() == true 
                && Game.instance.GetRagdoll() != null 
                && Game.instance.GetRagdoll().GetBaloonsCount() >= 4)
            {
                Achievement308.Progress();
            }

        }
    }

    public GravityDirection GetGravityDirection()
    {
        // x is tested first, so any nonzero x decides the direction even if y is also set.
        if(Physics2D.gravity.x > 0f)
            return GravityDirection.RIGHT;
        else if(Physics2D.gravity.x < 0f)
            return GravityDirection.LEFT;
        else if(Physics2D.gravity.y < 0f)
            return GravityDirection.DOWN;
        else if(Physics2D.gravity.y > 0f)
            return GravityDirection.UP;
        else if(Physics2D.gravity.x == 0f)
        {
            if(Physics2D.gravity.y == 0f)
                return GravityDirection.ZERO;
        }

        return GravityDirection.DOWN;
    }

    public static Vector2 GetGravityVector(GravityDirection direction)
    {
        switch(direction)
        {
            case GravityDirection.DOWN:
            {
                return new Vector2(0f, m_defaultGravity);
            }
            case GravityDirection.UP:
            {
                return new Vector2(0f, -m_defaultGravity);
            }
            case GravityDirection.LEFT:
            {
                return new Vector2(m_defaultGravity, 0f);
            }
            case GravityDirection.RIGHT:
            {
                return new Vector2(-m_defaultGravity, 0f);
            }
            case GravityDirection.ZERO:
            {
                return Vector2.zero;
            }
            default:
                // Unknown enum values fall back to normal downward gravity.
                return GetGravityVector(GravityDirection.DOWN);
        }
    }
}
