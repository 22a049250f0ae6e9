/*
 * Holds shared sprites and the GUI skin on the ConstantsHolder object, which other components find
 * by name. Each terrain has a base sprite and three damaged variants read by TileData, plus gate
 * and town sprites and the skin used by TileMap. Start builds a table from terrain name to base
 * sprite, which GetTile reads.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class TilesetConstants : MonoBehaviour {
    public Sprite grass;
    public Sprite grass1;
    public Sprite grass2;
    public Sprite grass3;
    public Sprite forest;
    public Sprite forest1;
    public Sprite forest2;
    public Sprite forest3;
    public Sprite dirt;
    public Sprite dirt1;
    public Sprite dirt2;
    public Sprite dirt3;
    public Sprite mountain;
    public Sprite mountain1;
    public Sprite mountain2;
    public Sprite mountain3;
    public Sprite desert;
    public Sprite desert1;
    public Sprite desert2;
    public Sprite desert3;
    public Sprite water;
    public Sprite water1;
    public Sprite water2;
    public Sprite water3;
    public Sprite gate;
    public Sprite town;
    public GUISkin skin;
    protected Hash terrain_sprites;

	public void Start () {
        this.terrain_sprites = new Hash();
        this.terrain_sprites["grass"] = this.grass;
        this.terrain_sprites["forest"] = this.forest;
        this.terrain_sprites["dirt"] = this.dirt;
        this.terrain_sprites["mountain"] = this.mountain;
        this.terrain_sprites["desert"] = this.desert;
        this.terrain_sprites["water"] = this.water;
	}

	public void Update () {
	}

    public Sprite GetTile(string name) {
        // Before Start runs the table is null and this throws; an unknown name yields null.
        return this.terrain_sprites[name] as Sprite;
    } 


}
