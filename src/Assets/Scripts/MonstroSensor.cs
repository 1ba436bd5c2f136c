/*
 * Turns collisions and trigger contacts of a child sensor into actions on the Monstro component of
 * its parent. Wall or weapon hits make it jump, acid bullets toggle its poisoned state, and a
 * child named bug bites live player ragdoll parts. When destroyed in hand mode it updates two
 * achievement trackers.
 */
using UnityEngine;

/// <summary>
/// Monstro sensor.
/// </summary>
public class MonstroSensor : MonoBehaviour
{
    void OnCollisionEnter2D (Collision2D _collision)
    {
        if (_collision.gameObject == null)
            return;

        // Counts as an obstacle: anything tagged walls, or a collider whose parent carries a
        // GridElement reporting weapon type 1, 2 or 3.
        if (_collision.gameObject.tag == "walls" || (_collision.gameObject.transform.parent != null && _collision.gameObject.transform.parent.gameObject.GetComponent<GridElement>() != null
            && (_collision.gameObject.transform.parent.gameObject.GetComponent<GridElement> ().GetWeaponType () == 1 || _collision.gameObject.transform.parent.gameObject.GetComponent<GridElement> ().GetWeaponType () == 2 || _collision.gameObject.transform.parent.gameObject.GetComponent<GridElement> ().GetWeaponType () == 3)))
        {
            var boardParent = _collision.gameObject.transform.parent != null ? _collision.gameObject.transform.parent.gameObject : null;
            // Colliders grouped under teleportWalls are ignored, so they don't trigger a jump.
            if (boardParent != null && boardParent.name == "teleportWalls") return;

            Monstro m = transform.parent.gameObject.GetComponent<Monstro> ();
            if (!m.GetInFreez ())
            {
                // Contacts centred beyond x = ±9, such as a collider at x = 9.5, also reverse the
                // walk direction before the jump, and the jump ends any poisoned state.
                if (_collision.collider.bounds.center.x > 9f || _collision.collider.bounds.center.x < -9f)
                {
                    m.ChangeDirection();
                }
                m.Jump();
                m.ExitPoisonFun();
            }
        }

        if (_collision.gameObject.tag == "bullet")
        {
            AcidOnWall ao = _collision.gameObject.GetComponent<AcidOnWall> ();
            if (ao)
            {
                    transform.parent.gameObject.GetComponent<Monstro> ().EnterPoisonFun ();
            }
        }
    }

 

    void OnTriggerEnter2D (Collider2D _collision)
    {

        // Only the sensor named bug bites, and its Monstro sits two levels up, unlike the one
        // level used for collisions.
        if (gameObject.name != "bug")
            return;

        Monstro monstro = transform.parent.parent.gameObject.GetComponent<Monstro>();
        if (_collision.gameObject.tag == "Player" && !_collision.gameObject.GetComponent<RagdollPart>().isDead && !monstro.IsFrozen())
        {
            monstro.Bite(_collision.gameObject.GetComponent<RagdollPart>());
        }
    }

    void OnCollisionExit2D(Collision2D _collision)
    {
        if(_collision.gameObject.tag =="bullet")
        {
            AcidOnWall ao = _collision.gameObject.GetComponent<AcidOnWall>();
            if (ao)
            {
                transform.parent.gameObject.GetComponent<Monstro>().ExitPoisonFun();
                print("ExitPoisonFun");
            }
        }
    }

    void OnDestroy()
    {
        // In hand mode, a monster still tracked by Achievement264 advances Achievement270 before
        // it is removed from that tracker.
        if(GameMode.IsHandMode())
        {
            if (GameMode.IsHandMode() && Achievement264.HaveMonster(this))
            {
                Achievement270.Progress();
            }
            Achievement264.RemoveMonster(this, true);
        }
    }

}
