/*
 * Stateless component; TileMap keeps one per grid cell.
 */
using UnityEngine;

[System.Serializable]
public class StructureData : MonoBehaviour {

	public StructureData() {
	}

	public void Start () {
	}

	public void Update () {
	}
}
