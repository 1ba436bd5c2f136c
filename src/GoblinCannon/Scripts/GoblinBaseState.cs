/*
 * Base for the goblin state objects: Enter subscribes to the gravity manager's change event and
 * Exit unsubscribes. Any change in between sets a flag that subclasses read in Update to leave
 * their state. Overrides must call the base Enter and Exit so subscriptions stay paired.
 */
using UnityEngine;

public class GoblinBaseState
{
    protected GoblinState   m_state;
    protected bool          m_isGravityChanged;

    public GoblinState state { get { return m_state; } }
    public GoblinBaseState() { }

    public virtual void Enter(Goblin goblin)
    {
        GravityManager.instance.OnGravityChangeEvent += OnGravityChanged;
    }

    public virtual void Update(Goblin goblin) { }
    public virtual void Exit(Goblin goblin) {
        GravityManager.instance.OnGravityChangeEvent -= OnGravityChanged;
    }

    private void OnGravityChanged(GravityDirection newGravity, GravityDirection oldGravity)
    {
        // Only ever set to true here. Both directions are ignored, since any change at all counts.
        m_isGravityChanged = true;
    }
}
