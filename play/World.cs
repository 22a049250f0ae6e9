// The "World" scene, built in code as the engine would load it from its scene file: the objects the
// scripts look up, with the inspector values they read. Art is missing: each Sprite field gets a
// blank placeholder named after the field, and each GUISkin a blank skin.
using UnityEngine;

public static class World {
	public static void Register() {
		Host.scenes["World"] = Build;
	}

	public static void Build() {
		new GameObject("ConstantsHolder").AddComponent<TilesetConstants>().FillArt();

		GameObject player = new GameObject("Player") { tag = "Player" };
		player.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "hero" };
		player.AddComponent<Animator>();
		player.AddComponent<Hero>().fx_heal = Prefab("fx_heal");

		TileMap map = new GameObject("TileMap").AddComponent<TileMap>().FillArt();
		map.Tile = Prefab("Tile");
		map.Tile.AddComponent<SpriteRenderer>();
		map.Tile.AddComponent<TileData>();
		map.Structure = Prefab("Structure");
		map.Structure.AddComponent<SpriteRenderer>();
		map.Structure.AddComponent<StructureData>();
		map.Creature = Prefab("Creature");
		map.Creature.tag = "Creature";
		map.Creature.AddComponent<SpriteRenderer>();
		map.Creature.AddComponent<Animator>();
		map.Creature.AddComponent<Creature>().fx_die = Prefab("fx_die");
		map.fx_evil = Prefab("fx_evil");
		map.fx_good = Prefab("fx_good");
		map.fx_heal = Prefab("fx_heal");

		new GameObject("LifeMeter").AddComponent<LifeMeter>().FillArt();
	}

	static GameObject Prefab(string name) {
		return new GameObject(name, false);
	}

	static T FillArt<T>(this T script) {
		foreach (var field in typeof(T).GetFields()) {
			if (field.FieldType == typeof(Sprite)) field.SetValue(script, new Sprite { name = field.Name });
			if (field.FieldType == typeof(GUISkin)) field.SetValue(script, new GUISkin { name = field.Name });
		}
		return script;
	}
}
