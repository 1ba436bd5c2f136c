using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SawTilesManagerSerializable
{
	public List<SawPathSerializable> paths = new List<SawPathSerializable>();
	public List<SawTileSerializable> tiles = new List<SawTileSerializable>();
}
