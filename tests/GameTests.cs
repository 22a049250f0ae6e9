/*
 * Drives the World scene through Host the way play does: register and load it, then run frames
 * with a time, an optional key and an optional click. Tests read results back from Host.scene,
 * Host.shown and the scripts' fields, and sometimes call the scripts directly between frames.
 * Host's lists are static and shared by every test, so the constructor's Load has to rebuild the
 * scene each time.
 */
using System.Linq;
using System.Reflection;
using Boo.Lang;
using UnityEngine;
using Xunit;

// The stand-in scene is one for the whole process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts play's World scene and drives it frame by frame, as play does.</summary>
public class GameTests {
	/// <summary>
	/// Load clears Host.scene and rebuilds it, so each test starts from a fresh World. Frame(0)
	/// then runs every Start once, followed by Update and OnGUI, so the tiles exist and Host.shown
	/// holds the first frame's boxes.
	/// </summary>
	public GameTests() {
		World.Register();
		Host.Load("World");
		Host.Frame(0);
	}

	/// <summary>
	/// Each access searches the current Host.scene, so after a reload these properties find the new
	/// objects rather than the old ones.
	/// </summary>
	static Hero hero => GameObject.FindGameObjectWithTag("Player").GetComponent<Hero>();
	static TileMap map => GameObject.Find("TileMap").GetComponent<TileMap>();
	/// <summary>
	/// Joins every shown text with "|", so Contains can check a piece of any box or button label in
	/// one call.
	/// </summary>
	static string boxes => string.Join("|", Host.shown.Select(shown => shown.text));

	/// <summary>
	/// First throws when no tile sits at (x, y), which fails the test instead of handing back null.
	/// </summary>
	static TileData Tile(int x, int y) {
		return Host.scene.Select(o => o.GetComponent<TileData>())
			.First(tile => tile != null && tile.transform.position.x == x && tile.transform.position.y == y);
	}

	[Fact]
	public void StartBuildsTheWorldAroundTheGate() {
		// 225 is the full 15 by 15 grid, the same size Screen draws.
		Assert.Equal(225, Host.scene.Count(o => o.GetComponent<TileData>() != null));
		Assert.Equal(new[] { 7, 7 }, hero.coords);
		Assert.Equal("Gateless Gate", Tile(7, 7).land_name);
		Assert.Equal("gate", Tile(7, 7).structure);
		Assert.Equal(0, Tile(7, 7).harmony);
		Assert.Equal(4, Tile(0, 0).harmony);
	}

	[Fact]
	public void ArrowKeysMoveTheHeroButBlankTilesAndEdgesBlock() {
		Host.Frame(0, "up");
		Assert.Equal(new[] { 7, 8 }, hero.coords);
		// Harmony 4 is what the test name calls a blank tile; (7, 9) is the cell just above the
		// hero.
		Tile(7, 9).ChangeHarmony(4);
		Host.Frame(0, "up");
		Assert.Equal(new[] { 7, 8 }, hero.coords);
		// x 14 is the right edge, so "right" would leave the grid.
		map.PlaceHeroAt(hero, new[] { 14, 7 });
		Host.Frame(0, "right");
		Assert.Equal(new[] { 14, 7 }, hero.coords);
	}

	[Fact]
	public void HeroTurnMendsRepairsAndDefeatsFoes() {
		map.PlaceHeroAt(hero, new[] { 7, 8 });
		Tile(7, 8).ChangeHarmony(2);
		Host.Frame(0.1F);
		Assert.Equal(1, Tile(7, 8).harmony);

		map.PlaceHeroAt(hero, new[] { 7, 7 });
		Tile(7, 8).ChangeHarmony(4);
		Host.Frame(0.7F);
		Assert.Equal(3, Tile(7, 8).harmony);

		map.SpawnEnemy();
		// FindGameObjectsWithTag keeps scene order, which is creation order, so Last is the foe
		// just spawned. The Creature prefab is not in the scene, so it is never found here.
		Creature foe = GameObject.FindGameObjectsWithTag("Creature").Last().GetComponent<Creature>();
		map.PlaceAt(foe, new[] { 7, 7 });
		Host.Frame(1.3F);
		// Destroy only queues the object; Frame removes it after OnGUI, so it is gone once Frame
		// returns.
		Assert.DoesNotContain(foe.gameObject, Host.scene);
		Assert.Contains("Score: 1", boxes);
		Assert.Equal(1, hero.dreams);
	}

	[Fact]
	public void EnemyTurnsSpawnFoesButNeverMoreThanFour() {
		int most = 0;
		for (int turn = 1; turn <= 60; turn++) {
			// The test keeps the largest creature count seen after any of the 60 frames.
			Host.Frame(turn * 1.1F);
			most = System.Math.Max(most, GameObject.FindGameObjectsWithTag("Creature").Length);
		}
		Assert.InRange(most, 1, 4);
	}

	[Fact]
	public void KeyLPlacesABeachOnTheHerosTile() {
		Host.Frame(0, "l");
		Assert.Equal("beach", Tile(7, 7).structure);
	}

	[Fact]
	public void BoxesShowTheHeroAndLandAndResetBuildsANewWorld() {
		string terrain = Tile(7, 7).terrain;
		Assert.Equal(new[] { "Health: 3/4", "Gateless Gate (" + terrain + ")\nDamage: 0", "Score: 0", "Dreams: 0", "Reset" },
			Host.shown.Select(shown => shown.text));

		hero.ChangeDreams(6);
		Host.Frame(0);
		Assert.Contains("Coming Soon: Spells!", boxes);

		// The click matches the "Reset" button, whose LoadLevel rebuilds the scene at the end of
		// this frame. The next frame runs the new scene's Start and fills Host.shown again.
		Host.Frame(0, null, "R");
		Host.Frame(0);
		// Skip(2).Take(2) passes over the health and land boxes and keeps Score and Dreams.
		Assert.Equal("Score: 0|Dreams: 0", string.Join("|", Host.shown.Skip(2).Take(2).Select(shown => shown.text)));
		Assert.DoesNotContain("Spells", boxes);
	}

	[Fact]
	public void TileDamagePicksTheSpriteForTerrainAndLevelAndHidesADestroyedTile() {
		TileData tile = Tile(7, 7);
		SpriteRenderer renderer = tile.GetComponent<SpriteRenderer>();
		foreach (string terrain in new[] { "grass", "forest", "dirt", "mountain", "desert", "water" }) {
			tile.terrain = terrain;
			for (int level = 1; level <= 3; level++) {
				// Harmony goes 1, 2, 3 with each step, and the -3 below brings it back to 0. The
				// final +9 clamps to 4.
				tile.ChangeHarmony(1);
				Assert.Equal(terrain + level, renderer.sprite.name);
			}
			tile.ChangeHarmony(-3);
			Assert.Equal(terrain, renderer.sprite.name);
		}
		tile.ChangeHarmony(9);
		Assert.Equal(4, tile.harmony);
		Assert.False(renderer.enabled);
	}

	[Fact]
	public void ChangeHarmonyIsTrueOnlyWhenTheClampTakesTheWholeChange() {
		TileData tile = Tile(7, 7);
		// The gate starts at harmony 0, so the clamp takes the whole -1.
		Assert.True(tile.ChangeHarmony(-1));
		Assert.Equal(0, tile.harmony);
		tile.ChangeHarmony(1);
		Assert.False(tile.ChangeHarmony(-1));
		Assert.Equal(0, tile.harmony);

		SpriteRenderer renderer = tile.GetComponent<SpriteRenderer>();
		renderer.sprite = null;
		Assert.False(tile.ChangeHarmony(0));
		Assert.Null(renderer.sprite);
	}

	[Fact]
	public void HeroAndCreatureHealthAndDreams() {
		Assert.True(hero.ChangeHealth(-1));
		Assert.Equal(new[] { 2, 4 }, hero.GetHealth());
		hero.ChangeDreams(2);
		Assert.Equal(2, hero.dreams);

		map.SpawnEnemy();
		Creature foe = GameObject.FindGameObjectWithTag("Creature").GetComponent<Creature>();
		Assert.Equal(new[] { 3, 4 }, foe.GetHealth());
		foe.Die();
		Host.Frame(0);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Creature"));
	}

	[Fact]
	public void HealthClampsAndHealsVisiblyOnlyOnARealRise() {
		// Instantiate names each copy of the fx_heal prefab "fx_heal(Clone)".
		int heals() => Host.scene.Count(o => o.name == "fx_heal(Clone)");
		// Health goes from 3 to 4, a real rise. The second +1 is clamped away, so it makes no new
		// effect.
		hero.ChangeHealth(+1);
		Assert.Equal(1, heals());
		Assert.True(hero.ChangeHealth(+1));
		Assert.Equal(new[] { 4, 4 }, hero.GetHealth());
		Assert.Equal(1, heals());
		Assert.False(hero.ChangeHealth(-9));
		Assert.Equal(new[] { 0, 4 }, hero.GetHealth());

		hero.ChangeDreams(-1);
		Assert.Equal(0, hero.dreams);
	}

	[Fact]
	public void GetTileFindsATerrainSpriteByName() {
		TilesetConstants constants = GameObject.Find("ConstantsHolder").GetComponent<TilesetConstants>();
		Assert.Same(constants.water, constants.GetTile("water"));
		Assert.Null(constants.GetTile("lava"));
	}

	[Fact]
	public void LifeMeterBuildsItsSpriteTables() {
		LifeMeter meter = GameObject.Find("LifeMeter").GetComponent<LifeMeter>();
		// meter_health and meter_bg are non-public instance fields, so they are read through
		// reflection.
		Hash table(string name) => (Hash)typeof(LifeMeter).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(meter);
		Assert.Same(meter.h3, table("meter_health")[3]);
		Assert.Same(meter.bg9, table("meter_bg")[9]);
	}

	[Fact]
	public void CheckMoveKeepsTheHeroInsideTheGrid() {
		Assert.True(map.CheckMove(new[] { 7, 7 }));
		Assert.False(map.CheckMove(new[] { -1, 7 }));
		Assert.False(map.CheckMove(new[] { 7, -1 }));
		Assert.False(map.CheckMove(new[] { 15, 7 }));
		Assert.False(map.CheckMove(new[] { 7, 15 }));
	}

	[Fact]
	public void GetAdjacentCoordsKeepsOnlyCellsInTheGrid() {
		// Cast turns each element of the returned collection into int[]. The expected order is
		// left, right, down, up, with off-grid cells dropped.
		int[][] around(int x, int y) => map.GetAdjacentCoords(new[] { x, y }).Cast<int[]>().ToArray();
		Assert.Equal(new[] { new[] { 1, 0 }, new[] { 0, 1 } }, around(0, 0));
		Assert.Equal(new[] { new[] { 6, 0 }, new[] { 8, 0 }, new[] { 7, 1 } }, around(7, 0));
		Assert.Equal(new[] { new[] { 6, 7 }, new[] { 8, 7 }, new[] { 7, 6 }, new[] { 7, 8 } }, around(7, 7));
	}
}
