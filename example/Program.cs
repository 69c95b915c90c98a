/*
 * Drives the game from standard input. Main loads player preferences from player.prefs in the
 * working directory, and Start registers the scenes, loads scene 0 and runs one frame. Each line
 * then goes to Run until a quit command, the end of input or Host.quit. Run splits a line into
 * words and turns it into time passing through Host.Run and Host.Frame, key presses through
 * Host.SetKey, method calls through Click, or a text report of the screen through Show.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays Unity's part: loads the build scenes, runs the frames and passes on the player's taps
/// (click) and keys, one command a line.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// Loaded before Start, so the first scene built can already see the saved preferences.
		PlayerPrefs.Load(Path.Combine(Directory.GetCurrentDirectory(), "player.prefs"));
		Start();
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null && Run(line))
		{
		}
	}

	public static void Start()
	{
		Scenes.Register();
		SceneManager.LoadScene(0);
		Host.Frame();
	}

	/// <summary>Carries out one command; false once it is quit.</summary>
	public static bool Run(string line)
	{
		// Repeated spaces give no empty words, so a blank or all-space line is skipped and the
		// loop goes on.
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		// Any command of two or more words takes its last word as seconds if it parses with
		// invariant culture. "key Space 0.5" gives 0.5, "key Space" gives 0 because Space is no
		// number, and "wait" alone gives 0.
		float seconds = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : 0;
		switch (words[0])
		{
			case "quit":
				return false;
			case "wait":
				Host.Run(seconds);
				break;
			// An unknown key name fails this guard and falls to the help text. The key is held for
			// at least one frame time, then released, and one more frame runs so the release is
			// seen.
			case "key" when words.Length > 1 && Enum.TryParse(words[1], out KeyCode key):
				Host.SetKey(key, true);
				Host.Run(Math.Max(seconds, Host.FrameTime));
				Host.SetKey(key, false);
				Host.Frame();
				break;
			case "click" when words.Length > 1:
				Click(words[1], words.Skip(2).ToArray());
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("? commands: click Type.Method [arg], key KEY [seconds], wait SECONDS, show, quit");
				break;
		}
		return true;
	}

	/// <summary>What a button does: calls the public method on the first active component of the
	/// type, or of the type on the object named before a slash (Sound/OnOffButton.ChangeStatus).</summary>
	static void Click(string target, string[] args)
	{
		string[] parts = target.Split('.', '/');
		// Splitting on both dot and slash turns "Sound/OnOffButton.ChangeStatus" into Sound,
		// OnOffButton and ChangeStatus. The type is the second-to-last part and the method the
		// last. With three or more parts, the first must match the object's name. The type is
		// looked up in the assembly that holds GameManager.
		Type type = parts.Length < 2 || parts[parts.Length - 2] == "" ? null : typeof(GameManager).Assembly.GetType(parts[parts.Length - 2]);
		// The first public method of that name whose parameter count equals the argument count is
		// taken.
		MethodInfo method = type?.GetMethods().FirstOrDefault(m => m.Name == parts.Last() && m.GetParameters().Length == args.Length);
		MonoBehaviour component = type == null ? null : Object.FindObjectsOfType<MonoBehaviour>()
			.FirstOrDefault(c => type.IsInstanceOfType(c) && c.isActiveAndEnabled && (parts.Length < 3 || c.gameObject.name == parts[0]));
		if (method == null || component == null)
		{
			Console.WriteLine("? no active " + target + (args.Length > 0 ? " taking " + args.Length + " argument" : ""));
			return;
		}
		// Each argument string is converted to its parameter's type with invariant culture, so
		// "1.5" becomes the float 1.5.
		object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		try
		{
			method.Invoke(component, values);
		}
		catch (TargetInvocationException e)
		{
			// An exception thrown inside the called method is unwrapped and logged, so the command
			// loop keeps running.
			Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
		}
		// One frame runs after the call, also after a logged failure, so its effects are there for
		// the next show.
		Host.Frame();
	}

	/// <summary>
	/// Builds a slash path from the root down, such as Canvas/HUD/Score, for the report.
	/// </summary>
	static string PathOf(Transform t) => t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;

	static void Show()
	{
		Console.WriteLine("Scene " + SceneManager.GetActiveScene().buildIndex + ", orientation " + Screen.orientation + ", time scale " + Time.timeScale);
		foreach (Text text in Object.FindObjectsOfType<Text>())
		{
			// Alpha is printed only below 1, which reveals labels that are fading.
			float alpha = text.GetComponent<CanvasRenderer>().GetAlpha();
			Console.WriteLine("  " + PathOf(text.transform) + ": " + text.text + (text.color == Color.red ? " (red)" : "")
				+ (alpha < 1 ? " (alpha " + alpha.ToString("F2") + ")" : ""));
		}
		foreach (ScreenTransitionImageEffect wipe in Object.FindObjectsOfType<ScreenTransitionImageEffect>().Where(w => w.enabled))
			Console.WriteLine("  Scene wipe at " + wipe.maskValue.ToString("F2"));
		foreach (Image image in Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite))
			Console.WriteLine("  " + PathOf(image.transform) + " [" + image.sprite.name + "]");
		// Lists the panels Scenes marked as dialogs that still exist and are active in the
		// hierarchy.
		Console.WriteLine("  Open: " + string.Join(", ", Scenes.dialogs.Where(d => d && d.activeInHierarchy).Select(d => d.name)));
		MarioController hero = Object.FindObjectOfType<MarioController>();
		if (hero)
			Console.WriteLine("  Hero at " + hero.transform.position + (hero.isOnGround ? ", on ground" : ", in the air") + (hero.canClimb ? ", at a ladder" : "")
				+ (hero.isHammer ? ", with hammer" : "") + (hero.playerDead ? ", dead" : ""));
	}
}
