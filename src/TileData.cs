/*
 * State of one map cell: terrain name, display name, an optional structure tag and a harmony level
 * that works as damage from 0 to 4. Awake resets the name and harmony and finds the sprite
 * renderer and the TilesetConstants on the ConstantsHolder object. ChangeHarmony then clamps the
 * level and swaps the cell's sprite for the matching damaged variant, hiding the cell entirely at
 * 4.
 */
using UnityEngine;

[System.Serializable]
public class TileData : MonoBehaviour {
    public string land_name;
    public string terrain;
    public int harmony;
    protected SpriteRenderer sprite_renderer;
 	public string structure;
 	public GameObject TilesetConstants;
    public TilesetConstants tsc;

	public TileData() {
	}

	public void Awake () {
	    this.land_name = "Wildlands";
	    this.harmony = 0;
        this.sprite_renderer = GetComponent("SpriteRenderer") as SpriteRenderer;
        this.TilesetConstants = GameObject.Find("ConstantsHolder");
        this.tsc = TilesetConstants.GetComponent<TilesetConstants>();

    }

    public bool ChangeHarmony(int n) {
    	int old_harmony = this.harmony;
        Sprite sprite = null;

        // A zero change skips everything, keeps whatever sprite the caller set, and returns false.
        if (n!=0) {
	    	this.harmony = Mathf.Min(4,Mathf.Max(0,this.harmony + n));

	        Debug.Log("Harmony changed to: " + this.harmony.ToString());

	    	// Level 4 is a destroyed tile: the renderer is hidden and the sprite slot is cleared
	    	// below, because sprite stays null.
	    	if (this.harmony==4) {
	    		Debug.Log("Tile destroyed!");
	    		this.sprite_renderer.enabled=false;
	    	} else {
	   			this.sprite_renderer.enabled=true;
	        	// Terrain must be set before any non-zero change. An unknown terrain logs an error
	        	// and leaves sprite null, so the cell shows nothing.
	        	if (this.terrain=="desert") {
		        	if (this.harmony==0) sprite = tsc.desert;
		        	else if (this.harmony==1) sprite = tsc.desert1;
		        	else if (this.harmony==2) sprite = tsc.desert2;
		        	else if (this.harmony==3) sprite = tsc.desert3;
		        } else if (this.terrain=="dirt") {
		        	if (this.harmony==0) sprite = tsc.dirt;
		        	else if (this.harmony==1) sprite = tsc.dirt1;
		        	else if (this.harmony==2) sprite = tsc.dirt2;
		        	else if (this.harmony==3) sprite = tsc.dirt3;
		        } else if (this.terrain=="forest") {
		        	if (this.harmony==0) sprite = tsc.forest;
		        	else if (this.harmony==1) sprite = tsc.forest1;
		        	else if (this.harmony==2) sprite = tsc.forest2;
		        	else if (this.harmony==3) sprite = tsc.forest3;
		        } else if (this.terrain=="grass") {
		        	if (this.harmony==0) sprite = tsc.grass;
		        	else if (this.harmony==1) sprite = tsc.grass1;
		        	else if (this.harmony==2) sprite = tsc.grass2;
		        	else if (this.harmony==3) sprite = tsc.grass3;
		        } else if (this.terrain=="mountain") {
		        	if (this.harmony==0) sprite = tsc.mountain;
		        	else if (this.harmony==1) sprite = tsc.mountain1;
		        	else if (this.harmony==2) sprite = tsc.mountain2;
		        	else if (this.harmony==3) sprite = tsc.mountain3;
		        } else if (this.terrain=="water") {
		        	if (this.harmony==0) sprite = tsc.water;
		        	else if (this.harmony==1) sprite = tsc.water1;
		        	else if (this.harmony==2) sprite = tsc.water2;
		        	else if (this.harmony==3) sprite = tsc.water3;
		        } else Debug.LogError("Invalid terrain!");
			}
      		this.sprite_renderer.sprite = sprite;
    	}

    	// True only when a non-zero change was absorbed by the clamp. At harmony 0, -1 returns
    	// true; at 4, +1 returns true; going from 2 to 1 returns false.
    	return (n != 0 && this.harmony == old_harmony);
    }

	public void Update () {

	}
}
