// The terminal player: the engine's frame loop and screen, done as a stand-in. About 20 frames a
// second on real time; arrow keys and lower-case letters are keys, an upper-case letter clicks the
// button whose label starts with it (R is Reset); Ctrl-C ends it. The log goes to standard error.
using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;

World.Register();
Host.Load("World");
Stopwatch clock = Stopwatch.StartNew();
Console.Write("\x1b[2J");
while (true) {
	string key = null, click = null;
	if (Console.KeyAvailable) {
		ConsoleKeyInfo pressed = Console.ReadKey(true);
		key = pressed.Key switch {
			ConsoleKey.UpArrow => "up",
			ConsoleKey.DownArrow => "down",
			ConsoleKey.LeftArrow => "left",
			ConsoleKey.RightArrow => "right",
			_ => char.IsLower(pressed.KeyChar) ? pressed.KeyChar.ToString() : null,
		};
		if (char.IsUpper(pressed.KeyChar)) click = pressed.KeyChar.ToString();
	}
	Host.Frame((float)clock.Elapsed.TotalSeconds, key, click);
	Console.Write("\x1b[H" + Screen() + "\x1b[J");
	System.Threading.Thread.Sleep(50);
}

// Each cell shows the first two letters of the nearest visible sprite there (smallest z; on a tie
// the one made later), row 0 at the top for the highest y; then the frame's boxes and buttons.
static string Screen() {
	string[,] cells = new string[15, 15];
	float[,] nearest = new float[15, 15];
	foreach (GameObject o in Host.scene) {
		SpriteRenderer renderer = o.GetComponent<SpriteRenderer>();
		if (renderer == null || !renderer.enabled || renderer.sprite == null) continue;
		int x = (int)Math.Round(o.transform.position.x), y = (int)Math.Round(o.transform.position.y);
		if (x < 0 || y < 0 || x > 14 || y > 14) continue;
		if (cells[x, y] == null || o.transform.position.z <= nearest[x, y]) {
			cells[x, y] = renderer.sprite.name.PadRight(2).Substring(0, 2);
			nearest[x, y] = o.transform.position.z;
		}
	}
	StringBuilder screen = new StringBuilder();
	for (int y = 14; y >= 0; y--) {
		for (int x = 0; x < 15; x++) screen.Append(cells[x, y] ?? "  ").Append(' ');
		screen.Append("\x1b[K\n");
	}
	foreach (var (rect, text, button) in Host.shown)
		screen.Append("\n" + (button ? "[" + text + "]" : text).Replace("\n", "\x1b[K\n")).Append("\x1b[K");
	return screen.ToString();
}
