/*
 * The player character's stats. Start sets the name, 3 of 4 health, zero dreams and a slowed
 * animator, while TileMap moves it, changes its health and dreams, and destroys it through Die.
 */
using UnityEngine;

[System.Serializable]
public class Hero : MonoBehaviour {
    public string hero_name;
    public int[] coords;
    public int health;
	public int health_max;
    public int dreams;
    public Animator animator;
    public GameObject fx_heal;
    public int score;

    public Hero() {
    }

    public void Start() {
    	hero_name = "Amagi";
		health = 3;
		health_max=4;
		dreams=0;

		animator = GetComponent<Animator>();
	    animator.speed = 0.3F;


    }

    public void SetCoords(int[] new_coords) {
        coords = new_coords;
    }

    public void ChangeDreams(int n) {
    	dreams = Mathf.Max(0, dreams + n);
    }

    public bool ChangeHealth(int n) {
        int old_health = health;
    	// Clamped to 0..health_max. At 4 of 4, +1 stays 4 and spawns no heal effect; at 1, -1
    	// gives 0 and the method returns false.
    	health = Mathf.Min(health_max, Mathf.Max(0, health + n));
        if (health>old_health) Instantiate(fx_heal, transform.position, transform.rotation);
    	return (health>0);
    }

    public void Die() {
    	Destroy(gameObject);
    }

    public void Update() {

    }

    public int[] GetHealth() {
        return new int[] {health,health_max};
    }



}
