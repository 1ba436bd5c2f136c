using UnityEngine;

public class SawSpriteLayerInfo
{
    public SpriteRenderer sprite;
    public int orderInLayer;
}
