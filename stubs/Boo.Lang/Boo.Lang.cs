// Stand-in for Boo.Lang, which NuGet does not serve: only the two collections the scripts use.
namespace Boo.Lang {
	/// <summary>Any key to any value; a missing key gives null.</summary>
	public class Hash : System.Collections.Hashtable {
	}

	/// <summary>A list of objects: Add, Count, an indexer and foreach.</summary>
	public class List : System.Collections.ArrayList {
	}
}
