using UnityEngine;

public class ExplosionalityBomb : MonoBehaviour
{
    //Запускаем таймер подрыва бомбы
    public void BombAppeared()
    {
        // The bomb must sit under the Explosionality object in the hierarchy.
        GetComponentInParent<Explosionality>().StartTimer();
    }
}
