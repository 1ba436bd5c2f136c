using UnityEngine;

public class ExplosionalityFlash : MonoBehaviour {

    //Показываем планетки и убираем всякое лишнее
    public void CreatePlanets()
    {
        // Forwards to the Explosionality found in the parent chain.
        GetComponentInParent<Explosionality>().CreatePlanets();
    }

    //Сама бомбочка подрывает Землю
    public void Destroy()
    {
        GetComponentInParent<Explosionality>().PlanetExplosin();
    }
}
