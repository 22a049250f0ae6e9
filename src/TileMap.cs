/*
 * Runs the game on a 15 by 15 grid. Start builds one TileData and one StructureData per cell, with
 * random terrain and damage that grows with distance from the centre. It then puts the hero on the
 * centre gate and starts two timers. Each frame Update queues string messages for key presses and
 * timer ticks, and HandleMessages consumes the whole queue: it moves the hero, lets foes damage
 * tiles, spawns new foes, and on hero turns repairs tiles, fights foes on the hero's cell and
 * heals at the gate. OnGUI shows the hero's stats and current tile.
 */
using UnityEngine;
using Boo.Lang;
using System.Collections.Generic;

[System.Serializable]
public class TileMap : MonoBehaviour {
    /// <summary>
    /// Queue of string commands, filled by Update and emptied once per frame by HandleMessages.
    /// </summary>
    protected List messages;

    public Sprite grass;
    public Sprite forest;
    public Sprite dirt;
    public Sprite mountain;
    public Sprite desert;
    public Sprite water;
    public Sprite gate;
    public GameObject Tile;
    public GameObject Structure;
    public GameObject Creature;
    public GameObject fx_evil;
    public GameObject fx_good;
    public GameObject fx_heal;
    /// <summary>
    /// Depth given to the hero and to creatures moved by PlaceAt; tiles sit at 1 and structures at
    /// 0.9.
    /// </summary>
    protected readonly double FOX_DRAW_Z = 0.8;
    /// <summary>
    /// Grid edge length; the centre cell used for the gate and for harmony distances is (7,7).
    /// </summary>
    protected readonly int WORLD_SIZE = 15;
    protected readonly double TILE_SIZE = 1;
    /// <summary>
    /// First index is world X: Start stores lands[cy,cx] at world position (cy, cx).
    /// </summary>
    protected TileData[,] lands;
    protected StructureData[,] structures;
    protected int MAX_ENEMIES_AT_ONCE;
    protected int ENEMY_SPAWN_CHANCE;
    protected GameObject Fox;
    protected int[] Fox_coords;
    protected Hero Fox_stats;
    protected TilesetConstants tsc;

    /// <summary>
    /// Filled in but never read.
    /// </summary>
    protected Hash TERRAIN_COSTS;
    /// <summary>
    /// Seconds between enemy turns and between hero turns, driving the two timers below.
    /// </summary>
    protected double TIMEDELAY_ENEMY = 1;
    protected double TIMEDELAY_HERO_INPUT = 0.5;
    protected float next_input_time;
    protected float next_enemy_time;
    protected int score;

	public void Start () {
		score = 0;

        GameObject Constants = GameObject.Find("ConstantsHolder");
        tsc = Constants.GetComponent<TilesetConstants>();

        MAX_ENEMIES_AT_ONCE = 4;
        ENEMY_SPAWN_CHANCE = 50;
        TERRAIN_COSTS = new Hash();
        TERRAIN_COSTS["grass"] = 1;
        TERRAIN_COSTS["forest"] = 2;
        TERRAIN_COSTS["dirt"] = 1;
        TERRAIN_COSTS["mountain"] = 3;
        TERRAIN_COSTS["desert"] = 1;
        TERRAIN_COSTS["water"] = 3;

        messages = new List();

 		Fox = GameObject.FindGameObjectWithTag("Player");
 		Fox_coords = Fox.GetComponent<Hero>().coords;
 		Fox_stats = Fox.GetComponent<Hero>();

        lands = new TileData[WORLD_SIZE, WORLD_SIZE];
        structures = new StructureData[WORLD_SIZE, WORLD_SIZE];

		for (int cy=0; cy<WORLD_SIZE; cy++)
        for (int cx=0; cx<WORLD_SIZE; cx++) {

            GameObject TileNew = (GameObject)Instantiate(Tile, new Vector3((float)(cy*TILE_SIZE),(float)(cx*TILE_SIZE),1), Quaternion.identity);
            SpriteRenderer sprite_renderer = TileNew.GetComponent("SpriteRenderer") as SpriteRenderer;

            string terrain;
        	// Range(0,99) returns 0..98. Water therefore takes 30 of the 99 values, grass 20,
        	// desert, dirt and mountain 10 each, and forest the remaining 19.
        	int i = Random.Range(0,99);

			if (i<30) {
				terrain = "water";
				sprite_renderer.sprite = water;
			} else if (i<50) {
				terrain = "grass";
				sprite_renderer.sprite = grass;
			} else if (i<60) { 
				terrain = "desert";
				sprite_renderer.sprite = desert;			
			} else if (i<70) {
				terrain = "dirt";
				sprite_renderer.sprite = dirt;
            } else if (i<80) {
				terrain = "mountain";
				sprite_renderer.sprite = mountain;
	        } else {
				terrain = "forest";
				sprite_renderer.sprite = forest;
	        }

			TileData tile_script = TileNew.GetComponent<TileData>();

            tile_script.terrain = terrain;
            // Manhattan distance from the centre plus a jitter of -1, 0 or 1. Cell (7,10) has
            // distance 3, so it gets 2 to 4, giving damage 0 or 1; any corner has 14 and always
            // ends destroyed.
            int harmony = OrthoDistance(new int[] {7,7}, new int[] {cy,cx}) + Random.Range(-1,2);
            // Cells that end at damage 0 get no call, so they keep the base sprite set above.
            if (harmony>8) {
            	tile_script.ChangeHarmony(4);
            } else if (harmony>6) {
                tile_script.ChangeHarmony(3);
            } else if (harmony>4) {
                tile_script.ChangeHarmony(2);
            } else if (harmony>2) {
                tile_script.ChangeHarmony(1);
            }

            lands[cy,cx] = tile_script;

            GameObject StructureNew = (GameObject)Instantiate(Structure, new Vector3((float)(cy*TILE_SIZE),(float)(cx*TILE_SIZE),0.9F), Quaternion.identity);
            StructureData structure_script = StructureNew.GetComponent<StructureData>();
            structures[cy,cx] = structure_script;
        }

        // Runs after the grid exists, because the GUI and HandleMessages index lands with the
        // hero's coordinates.
        PlaceHeroAt(Fox_stats, new int[] {7,7});
        lands[7,7].structure = "gate";
        lands[7,7].land_name = "Gateless Gate";
        SpriteRenderer sr = structures[7,7].GetComponent("SpriteRenderer") as SpriteRenderer;
        sr.sprite = tsc.gate;

        // Both timers start now, so the first hero and enemy turns come on the first frame where
        // time has moved on.
        next_input_time = Time.time;
        next_enemy_time = Time.time;
        
	}

    /// <summary>
    /// Manhattan distance: (7,7) to (0,3) is 7 + 4 = 11.
    /// </summary>
    public int OrthoDistance(int[] c1, int[] c2) {
    	return Mathf.Abs(c1[0]-c2[0]) + Mathf.Abs(c1[1]-c2[1]);
    }


    public void Update () {
        // The else-if chain queues at most one key command per frame, preferring up, then right,
        // down, left and l.
        if (Input.GetKeyDown("up")) {
            messages.Add("move_n");
        } else if (Input.GetKeyDown("right")) {
            messages.Add("move_e");
        } else if (Input.GetKeyDown("down")) { 
            messages.Add("move_s");
        } else if (Input.GetKeyDown("left")) {
            messages.Add("move_w");
        } else if (Input.GetKeyDown("l")) {
        	messages.Add("teststructure");
        } 

        float now = Time.time;

        // Each timer queues its turn at most once per frame and then rearms from the current time,
        // so a long frame delays turns instead of stacking them.
        if (now>next_input_time) {
        	next_input_time = (float)(now + TIMEDELAY_HERO_INPUT);
        	messages.Add("hero turn");
        }

        if (now>next_enemy_time) {
        	next_enemy_time = (float)(now + TIMEDELAY_ENEMY);
        	messages.Add("enemy turn");
        }

        HandleMessages();
    }



    /// <summary>
    /// Returns a new array and leaves the input untouched; it checks no bounds, which CheckMove
    /// supplies.
    /// </summary>
    public int[] MoveCoords(int[] coords, int dx, int dy) {
        int cx = coords[0];
        int cy = coords[1];
        cx += dx;
        cy += dy;
        return new int[] {cx,cy};
    } 

    /// <summary>
    /// Scales tile indices by TILE_SIZE into world X and Y, at the hero's draw depth.
    /// </summary>
    public Vector3 GetWorldCoords(int[] tile_coords) {
        int cx = tile_coords[0];
        int cy = tile_coords[1];
        return new Vector3((float)(cx*TILE_SIZE), (float)(cy*TILE_SIZE), (float)FOX_DRAW_Z);
    }


    public void HandleMessages() {
        // The hero's cell is read once. Every message in this frame, including a hero turn queued
        // after a move, acts on the cell the hero occupied at frame start.
        int cx,cy;
        cx = Fox_stats.coords[0];
        cy = Fox_stats.coords[1];

    	foreach (object item in messages) {
    	    	Debug.Log(item);
    		// Direction values sent to the animator are east 0, north 1, west 2 and south 3. A
    		// blocked move changes nothing.
    		if ((string)item =="move_n") {
				int[] dest_coord = MoveCoords(new int[] {cx, cy}, 0, 1);
				if (CheckMove(dest_coord)) {
					PlaceHeroAt(Fox_stats, dest_coord);
					Fox_stats.animator.SetInteger("direction",1);
				}
   		    } else if ((string)item =="move_s") {
   				int[] dest_coord = MoveCoords(new int[] {cx, cy}, 0, -1);
				if (CheckMove(dest_coord)) {
					PlaceHeroAt(Fox_stats, dest_coord);
					Fox_stats.animator.SetInteger("direction",3);
				}
   		    } else if ((string)item =="move_e") {
   				int[] dest_coord = MoveCoords(new int[] {cx, cy}, 1, 0);
				if (CheckMove(dest_coord)) {
					PlaceHeroAt(Fox_stats, dest_coord);
					Fox_stats.animator.SetInteger("direction",0);
				}
   		    } else if ((string)item =="move_w") {
 				int[] dest_coord = MoveCoords(new int[] {cx, cy}, -1, 0);
				if (CheckMove(dest_coord)) {
					PlaceHeroAt(Fox_stats, dest_coord);
					Fox_stats.animator.SetInteger("direction",2);
				}
   		    } else if ((string)item =="testharmony") {
   		    	lands[cx,cy].ChangeHarmony(1);
   		    } else if ((string)item =="teststructure") {
   		    	CreateStructure("beach", new int[] {cx,cy});
   		    } else if ((string)item =="enemy turn") {
	   			Debug.Log("Enemy turn!");
	   		    GameObject[] all_enemies;
   		    	all_enemies = GameObject.FindGameObjectsWithTag("Creature");

   		    	foreach (GameObject foe in all_enemies) {
   		    		Debug.Log(foe);
   		    		FoeAct(foe);
   		    	}

   		    	if (Random.Range(0,99)<ENEMY_SPAWN_CHANCE) SpawnEnemy();

   		    } else if ((string)item =="hero turn") {
   		    	// True here only when the hero's tile was already at damage 0, since only the
   		    	// clamp makes ChangeHarmony report no change. Otherwise the tile is repaired by
   		    	// one.
   		    	bool tile_was_whole = lands[cx,cy].ChangeHarmony(-1);
   		    	if (tile_was_whole) {
   		    		if (lands[cx,cy].harmony==0) {
						List adjacent_coords = GetAdjacentCoords(new int[] {cx,cy});
						// From a fully repaired tile, each destroyed neighbour is raised back to
						// damage 3 and shows the good effect.
						foreach (int[] xy in adjacent_coords) {
							TileData tile = lands[xy[0],xy[1]];
							if (tile.harmony==4) {
								tile.ChangeHarmony(-1);
                                GameObject t = tile.gameObject;
				                Instantiate(fx_good, t.transform.position + new Vector3(0,0,-0.5F), t.transform.rotation);
							}
						}
					}
				}

   		    	GameObject[] all_enemies;
   		    	all_enemies = GameObject.FindGameObjectsWithTag("Creature");

   		    	foreach (GameObject singlefoe in all_enemies) {
   		    		// A foe sharing the hero's cell is killed for one score point and one dream.
   		    		// With a chance of 50 in 99 it costs the hero one health, and reaching zero
   		    		// destroys the hero.
   		    		Creature foe = singlefoe.GetComponent("Creature") as Creature;
					if (Fox_stats.coords[0]==foe.coords[0] && Fox_stats.coords[1]==foe.coords[1]) {
						foe.Die();
						score += 1;
						Fox_stats.ChangeDreams(1);
						if (Random.Range(0,99)<50)
							if (!Fox_stats.ChangeHealth(-1))
								Fox_stats.Die();
					}
				}

				// Standing on the gate heals one point with a chance of 45 in 99, capped by
				// ChangeHealth.
				if (lands[cx,cy].structure=="gate" && Random.Range(0,99)<45) {
					Fox_stats.ChangeHealth(+1);
				}

   		    }
    	}
    	
    	// The queue is replaced rather than cleared; commands queued later are handled next frame.
    	messages = new List();
    
    }


    /// <summary>
    /// Returns the in-bounds orthogonal neighbours, up to four, as int[] pairs: (0,0) yields two,
    /// other edge cells three and inner cells four.
    /// </summary>
    public List GetAdjacentCoords(int[] coords) {
        int cx = coords[0];
        int cy = coords[1];
        List coords_list = new List();


        int[][] offsets = new int[][] {
            new int[] {cx-1,cy},
            new int[] {cx+1,cy},
            new int[] {cx,cy-1},
            new int[] {cx,cy+1}
        };

        foreach (int[] offset in offsets) {
            cx = offset[0];
            cy = offset[1];
            if (cx>-1 && cy>-1 && cx<WORLD_SIZE && cy<WORLD_SIZE)
               coords_list.Add(new int[] {cx, cy});
        }
        return coords_list;
    }

	/// <summary>
	/// Updates the logical coordinates and the transform together so they stay in step; PlaceAt
	/// does the same for creatures.
	/// </summary>
	public void PlaceHeroAt(Hero c, int[] coords) {


		c.SetCoords(coords);
		c.transform.position = GetWorldCoords(coords);
	}

	public void PlaceAt(Creature c, int[] coords) {


		c.SetCoords(coords);
		c.transform.position = GetWorldCoords(coords);
	}

	/// <summary>
	/// Picks up to 20 random cells looking for harmony 3. Range(0, WORLD_SIZE) gives 0..14, so any
	/// row and column may be chosen. If no such cell is found, the foe still spawns at the last
	/// cell tried.
	/// </summary>
	public void SpawnEnemy() {
		// Spawning stops while four or more Creature-tagged objects exist.
		if (GameObject.FindGameObjectsWithTag("Creature").Length<MAX_ENEMIES_AT_ONCE) {
			int attempts = 20;
			bool enemy_placed = false;
			int cx=0;
			int cy=0;
			while (attempts>0 && !enemy_placed) { 
				cx = Random.Range(0,WORLD_SIZE);
				cy = Random.Range(0,WORLD_SIZE);
			
			    if (lands[cx,cy].harmony==3) {
			    	enemy_placed = true;
			    } else {
			    	attempts -= 1;
			    }
			}

            // Placed at depth 1 directly rather than through PlaceAt.
            GameObject Foe = (GameObject)Instantiate(Creature, new Vector3((float)(cx*TILE_SIZE),(float)(cy*TILE_SIZE),1), Quaternion.identity);
            SpriteRenderer sr = Foe.GetComponent("SpriteRenderer") as SpriteRenderer;
            sr.sprite = gate;
            Foe.name = "Tengu";
			Creature foe = Foe.GetComponent("Creature") as Creature;
			// Overwrites the default coordinates that Creature.Awake set during Instantiate.
			foe.coords = new int[] {cx,cy};
	        foe.animator.SetInteger("direction",3);
	        	

		}
	}

	/// <summary>
	/// About half the time a foe damages its own tile by one. If that destroys it, the foe tries up
	/// to eight random neighbours to flee to, about 70 times in 99. Range(0, Count) may pick any
	/// neighbour in the list. If none of the picks is standing, the foe is removed.
	/// </summary>
	public void FoeAct(GameObject foe) {
		Creature cs = foe.GetComponent("Creature") as Creature;

        int cx,cy;
        cx = cs.coords[0];
        cy = cs.coords[1];
        // If the tile is already destroyed, the +1 is clamped at 4 and the flee-or-die branch runs
        // again.
        TileData tile = lands[cx,cy];
        if (Random.Range(0,99)<50) {
        	tile.ChangeHarmony(1);
        	if (tile.harmony==4) {
                GameObject t = tile.gameObject;
                Instantiate(fx_evil, t.transform.position + new Vector3(0,0,-0.5F), t.transform.rotation);
        		if (Random.Range(0,99)<70) {
					List adjacent_coords = GetAdjacentCoords(cs.coords);
					for (int i=0; i<8; i++) {
						// Neighbours are drawn with replacement, so one may be tried more than
						// once.
						int[] cxy = (int[])adjacent_coords[Random.Range(0,adjacent_coords.Count)];
						cx = cxy[0];
						cy = cxy[1];
						TileData escape = lands[cx,cy];
						if (escape.harmony<4) {
							PlaceAt(cs, new int[] {cx, cy});
							return;
						}
					}
				}
				Destroy(foe);
        	}
        }	
        

	}


	/// <summary>
	/// Bounds are checked before lands is indexed, so an off-grid destination returns false instead
	/// of throwing; destroyed tiles also block movement.
	/// </summary>
	public bool CheckMove(int[] coords) {
        int cx = coords[0];
        int cy = coords[1];
        bool isvalid = cx>-1;
        isvalid = isvalid && cy>-1;
        isvalid = isvalid && cx<WORLD_SIZE;
        isvalid = isvalid && cy<WORLD_SIZE;
        if (isvalid) isvalid = lands[cx,cy].harmony<4;
        return isvalid;
	}

    public void CreateStructure(string structure, int[] coords) {
        int cx = coords[0];
        int cy = coords[1];
        // Only records the tag; the cell's sprite is not changed.
        lands[cx,cy].structure = structure;
    }


     /// <summary>
     /// Stacks four boxes down the left edge: health, tile name with terrain and damage, score, and
     /// dreams.
     /// </summary>
     public void OnGUI() {
     	GUI.skin=tsc.skin;
        int cx,cy;
        cx = Fox_stats.coords[0];
        cy = Fox_stats.coords[1];
        TileData tile = lands[cx,cy];
    	GUI.Box(new Rect(0,0,250,100), "Health: " + Fox_stats.health + "/" + Fox_stats.health_max);
		GUI.Box(new Rect(0,100,250,100), tile.land_name + " (" + tile.terrain + ")" + "\nDamage: " + tile.harmony);
    	GUI.Box(new Rect(0,200,250,70), "Score: " + score);
    	GUI.Box(new Rect(0,270,250,70), "Dreams: " + Fox_stats.dreams);
    	// Shown only once the hero holds more than five dreams.
    	if (Fox_stats.dreams>5)
    		GUI.Button(new Rect(5,350,250,50), "Coming Soon: Spells!");

        // Reloads the World scene, which runs Start again and rebuilds the map.
        if(GUI.Button(new Rect(5,500,90,50), "Reset"))
        	Application.LoadLevel("World");
     }


}
