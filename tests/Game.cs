using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>Starts the example's game afresh and drives it with the example's own commands.</summary>
static class Game
{
	public static void Start()
	{
		Host.Reset();
		Host.rethrow = true;
		StaticStrings.MODEPLAY = 0;
		StaticStrings.LEVELMODE = false;
		Program.Start();
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands)
			Program.Run(command);
	}

	/// <summary>Starts and opens a level scene the way the menu's Play does.</summary>
	public static void StartLevel(int scene)
	{
		Start();
		Object.FindObjectOfType<MainMenu>().Reload(scene);
		Do("wait 1");
	}

	public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	public static GameObject Named(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
	public static bool Logged(string text) => Host.log.Any(l => l.Contains(text));
	public static MarioController Hero => Find<MarioController>();
	public static GameManager Manager => GameManager.instance;
}
