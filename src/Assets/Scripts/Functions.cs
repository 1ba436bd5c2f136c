using UnityEngine;

/// <summary>
/// Общие функции.
/// </summary>
public class Functions : MonoBehaviour
{
    void Start()
    {


    }


    /// <summary>
    /// Взрыв
    /// </summary>
    public static void ExplotionDamageAndImpulse(Ragdoll ragdoll , Vector3 center, float radius, float impulse, float damage, int weaponType, GameObject weapon = null)
    {
        float distance = 0;
        Vector2 direction;

        direction = new Vector2(ragdoll.mainBody.GetPosition().x - center.x, ragdoll.mainBody.GetPosition().y - center.y);
        direction.Normalize();

        //наносим влияние взрыва на части ragdoll
        var listParts = ragdoll.GetPartsOfRagdoll(true );

        for (int i = 0; i < listParts.Count; i++)
        {
            RagdollPart limb = listParts[i];

            // Get the distancepl
            distance = Vector3.Distance(center, limb.GetPosition());

            // Keep the explosion at a minimum of one.
            // Since real explosions happen over 3dimentions
            // and we are doing 2d, we need to factor that in.
            if (distance < 1f)
                distance = 1f;

            // Apply damage based on how close they are to the explosion.
            if (distance > radius) { continue; }

            // Пропускаем мёртвые части
            if (limb.isDead ) { continue; }

            // Обнуляем Velocity и Angular Velocity что бы импульс был ровный
            limb.ResetSpeed();

            direction = new Vector2(limb.GetPosition().x - center.x, limb.GetPosition().y - center.y);
            direction.Normalize();

            // Impulse falls off as 1/distance: impulse 6 at distance 2 gives a push of 3.
            limb.SetImpuls(direction * impulse / distance);

            // Damage is rounded up, and the distance clamp keeps it at or below full damage:
            // damage 10 at distance 3 gives 10/3 = 3.33, which becomes 4.
            float tempDamage = Mathf.CeilToInt(damage / distance);
            ragdoll.DealDamage(limb.GetPartType(), tempDamage, weaponType, direction * impulse / distance, false, weapon, 0);
        }

        // наносим влияние взрыва на монстриков
        PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

        // Монстры
        var listMonster = placementGrid.GetAllMonsters();
        int countListMonsters = listMonster.Count;

        if (countListMonsters > 0)
        {
            for (int i = 0; i < countListMonsters; i++)
            {
                var posMonster = listMonster[i].GetPosition();

                //Растояние
                distance = Vector3.Distance(center, posMonster);

                if (distance < 1f)
                    distance = 1f;

                if (distance > radius) { continue; }

                //Направление
                direction = new Vector2(posMonster.x - center.x, posMonster.y - center.y);
                direction.Normalize();

                // Monsters are only pushed. They take no damage and are not filtered by death.
                listMonster[i].Kick(direction * impulse / distance);
            }
        }

        // эффекты
        // камера
        var camera = GameObject.Find("Main Camera").GetComponent<MainCamera>();
        camera.Shake(weaponType);

        // Balloons use the same center and radius as the blast.
        Game.instance.PopBaloons(center, radius);
    }

    /// <summary>
    /// Сменить слой объекта и всех его детей
    /// </summary>
    public static void ChangeLayer(GameObject _object, string _layer)
    {
        GameObject gameObjectChild = null;
        _object.layer = LayerMask.NameToLayer (_layer);

        for (int i = 0; i < _object.transform.childCount; i++)
        {
            gameObjectChild = _object.transform.GetChild(i).gameObject;
            gameObjectChild.layer = LayerMask.NameToLayer (_layer);
            // The recursion applies the layer to every descendant, not only to direct children.
            ChangeLayer(gameObjectChild, _layer);
        }
    }
}
