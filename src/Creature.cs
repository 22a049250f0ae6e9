/*
 * A foe on the grid. Awake gives it default coordinates, 3 of 4 health and a slowed animator, and
 * TileMap then sets its real cell. Die spawns a death effect at its position before removing the
 * object.
 */
using UnityEngine;

[System.Serializable]
public class Creature : MonoBehaviour {
    public string creature_name = "Foe";
    public int[] coords;
	public int health;
	public int health_max;
    public Animator animator;
    public GameObject fx_die;

	public void Awake() {
        coords = new int[] { 10, 10 };
		health = 3;
		health_max = 4;

		animator = GetComponent<Animator>();
	    animator.speed = 0.3F;

	}
    public void SetCoords(int[] new_coords) {
        coords = new_coords;
    }

    public void Update() {

    }

    public void Die() {
        Debug.Log("Demon down!");
        Instantiate(fx_die, transform.position, transform.rotation);
        Destroy(gameObject);
    }

    public int[] GetHealth() {
        // Fresh two-element array of current and maximum health.
        return new int[] {health,health_max};
    }
}
