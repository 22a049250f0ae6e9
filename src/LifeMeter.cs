/*
 * On Start it finds the object tagged Player and its Hero, then builds two lookup tables from
 * integer keys to inspector sprites: backgrounds under keys 1 to 9 and health images under keys 0
 * to 9.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class LifeMeter : MonoBehaviour {
    public GUISkin skin;
    protected int health;
    protected int health_max;
    protected GameObject fox;
    protected Hero fox_script;

    /// <summary>
    /// Keyed by boxed ints, so a lookup needs an int key of the same value; a missing key yields
    /// null.
    /// </summary>
    protected Hash meter_bg;
    protected Hash meter_health;

    public Sprite bg1;
    public Sprite bg2;
    public Sprite bg3;
    public Sprite bg4;
    public Sprite bg5;
    public Sprite bg6;
    public Sprite bg7;
    public Sprite bg8;
    public Sprite bg9;

    public Sprite h0;
    public Sprite h1;
    public Sprite h2;
    public Sprite h3;
    public Sprite h4;
    public Sprite h5;
    public Sprite h6;
    public Sprite h7;
    public Sprite h8;
    public Sprite h9;

	public void Start () {
          fox = GameObject.FindGameObjectWithTag("Player");
          // Throws if no object carries the Player tag, since fox is then null.
          fox_script = fox.GetComponent<Hero>();
          Debug.Log(this.health + "/" + this.health_max);

          this.meter_bg = new Hash();
          this.meter_bg[1] = this.bg1;
          this.meter_bg[2] = this.bg2;
          this.meter_bg[3] = this.bg3;
          this.meter_bg[4] = this.bg4;
          this.meter_bg[5] = this.bg5;
          this.meter_bg[6] = this.bg6;
          this.meter_bg[7] = this.bg7;
          this.meter_bg[8] = this.bg8;
          this.meter_bg[9] = this.bg9;

          this.meter_health = new Hash();
          this.meter_health[0] = this.h0;
          this.meter_health[1] = this.h1;
          this.meter_health[2] = this.h2;
          this.meter_health[3] = this.h3;
          this.meter_health[4] = this.h4;
          this.meter_health[5] = this.h5;
          this.meter_health[6] = this.h6;
          this.meter_health[7] = this.h7;
          this.meter_health[8] = this.h8;
          this.meter_health[9] = this.h9;
	}

}
