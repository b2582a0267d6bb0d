// The engine's part, as its host: the build list, each scene built with the objects, components and field values
// that the scripts look up when the engine loads it, and the frames with their touch input typed as lines.
using System;
using System.Linq;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Each frame advances the clock by 0.1 s, so a typed "wait 0.3" runs three frames, and each
	/// input line runs one.
	/// </summary>
	const float FrameTime = 0.1f;
	/// <summary>
	/// The index in Levels of the first button that sends OnClickP instead of OnClick. With eight
	/// levels, that is buttons 6 and 7 (Level5 and Level6).
	/// </summary>
	const int FirstPremium = 6;
	static readonly string[] Levels = { "Loader", "Main Menu", "Level1", "Level2", "Level3", "Level4", "Level5", "Level6" };
	static UIAtlas[] MenuAtlases;
	static UIAtlas GameAtlas, GameBG;

	// arguments: screen width and height, system language
	public static void Main(string[] args)
	{
		// Width and height both need at least two arguments; with only one, both fall back to 1024
		// by 768. The language needs a third argument.
		Start(args.Length > 1 ? int.Parse(args[0]) : 1024, args.Length > 1 ? int.Parse(args[1]) : 768,
			args.Length > 2 ? Enum.Parse<SystemLanguage>(args[2]) : SystemLanguage.English);
		for (string line; (line = Console.ReadLine()) != null;) Run(line);
	}

	public static void Start(int width, int height, SystemLanguage language)
	{
		Screen.width = width;
		Screen.height = height;
		Application.systemLanguage = language;
		Application.levels = Levels;
		Input.mouseDown = false;
		// the reference atlases are assets: made once a run, they outlive the scenes
		MenuAtlases = new[] { "Menu", "Menu 1", "Menu 2", "Menu 3", "MenuBG" }.Select(n => new UIAtlas { name = n }).ToArray();
		(GameAtlas, GameBG) = (new() { name = "Game" }, new() { name = "GameBG" });
		// Engine.Load calls Build with the level's name, so the hook must be set before the first
		// load.
		Engine.build = Build;
		Engine.Load(0);
		// Two frames for the Loader scene; in the tests that is enough for the Main Menu to be
		// loaded before any line is typed.
		Run("wait 0.2");
	}

	// down X Y, move X Y, up, key KEY, wait SECONDS, show
	public static void Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A blank line gives null and falls to default, so it runs no frame.
		switch (w.FirstOrDefault())
		{
			// Both set the mouse down. FingerGestures takes the first frame with the mouse down as
			// the touch and later ones as moves, so down and move differ only by their order.
			case "down" or "move":
				Input.mouseDown = true;
				Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]));
				break;
			case "up":
				Input.mouseDown = false;
				break;
			case "key":
				// The key holds for the next frame only; Engine.Frame resets it to None at the end
				// of that frame.
				Input.key = Enum.Parse<KeyCode>(w[1]);
				break;
			case "wait":
				// Runs frames while more than 0.01 s remains, which absorbs float drift: 0.3 gives
				// three frames, 0.05 one, 0.01 none. It returns so that no extra frame follows.
				for (float t = float.Parse(w[1]); t > 0.01f; t -= FrameTime) Engine.Frame(FrameTime);
				return;
			case "show":
				foreach (var g in Engine.scene)
					Console.WriteLine($"{g.name}: {g.transform.position} scale {g.transform.localScale} rotation {g.transform.eulerAngles.z:0.#} {g.tag} {(g.activeSelf ? "active" : "inactive")} {g.GetComponent<UILabel>()?.text}");
				foreach (var a in MenuAtlases.Append(GameAtlas).Append(GameBG))
					Console.WriteLine($"atlas {a.name} -> {a.replacement?.name ?? "itself"}");
				// scene[0] is the UI Root, which Build makes first. The Loader scene has no
				// UIRoot, so nothing is printed after the label.
				Console.WriteLine("manualHeight " + Engine.scene[0].GetComponent<UIRoot>()?.manualHeight);
				return;
			default:
				return;
		}
		// Each input line runs one frame, so the scripts' Update sees the new input state.
		Engine.Frame(FrameTime);
	}

	static void Build(string name)
	{
		Console.WriteLine("scene " + name);
		var ui = new GameObject("UI Root");
		// The root stays inactive while the scene is built, so no Awake or OnEnable runs before
		// every field is set. Activating it at the end wakes the whole tree at once.
		ui.SetActive(false);
		if (name == "Loader") ui.AddComponent<Loader>();
		else
		{
			ui.AddComponent<UIRoot>();
			var camera = Make("Camera", ui, 0, 0);
			camera.transform.localPosition = new Vector3(0, 0, -10);
			camera.AddComponent<Camera>();
			camera.AddComponent<UICamera>();
			camera.AddComponent<FingerGestures>();
			if (name == "Main Menu") BuildMenu(ui);
			else BuildLevel(ui);
		}
		ui.SetActive(true);
	}

	static void BuildMenu(GameObject ui)
	{
		var fit = ui.AddComponent<ResolutionSetup>();
		(fit.Reference, fit.Reference1, fit.Reference2, fit.Reference3, fit.ReferenceBG) = (MenuAtlases[0], MenuAtlases[1], MenuAtlases[2], MenuAtlases[3], MenuAtlases[4]);
		var menu = Make("Menu", ui, 0, 0).AddComponent<Menu>();
		menu.audioClip = new AudioClip { name = "click" };
		menu.Scroll = Make("Scroll Bar", ui, 0, 0).AddComponent<UIScrollBar>();
		menu.Panel = Make("Panel", ui, 0, 0).AddComponent<UIDraggablePanel>();
		menu.Panel.horizontalScrollBar = menu.Scroll;
		var grid = Make("Grid", menu.Panel.gameObject, 0, 0);
		// One button per playable level, i from 2 to 7, at x = 40 + 70(i − 2) and y 160, each 60
		// wide: Level1 at 40, Level4 at 250, Level5 at 320.
		for (int i = 2; i < Levels.Length; i++)
		{
			var button = Make(Levels[i], grid, 40 + 70 * (i - 2), 160, 60);
			button.AddComponent<UIWidget>();
			Make("Background", button, 0, 0);
			var message = button.AddComponent<UIButtonMessage>();
			message.target = menu.gameObject;
			message.functionName = i < FirstPremium ? "OnClick" : "OnClickP";
		}
		// Grid children start at Level1, so FirstPremium − 2 = 4 picks Level5, and the count 8 − 6
		// = 2 adds Level6.
		menu.Premium = Enumerable.Range(FirstPremium - 2, Levels.Length - FirstPremium).Select(i => grid.transform.GetChild(i).gameObject).ToArray();
		menu.HSButton = Make("Shop", ui, 100, 280);
		menu.HRButton = Make("Restore", ui, 200, 280);
		menu.gameObject.AddComponent<IAPManager>().M = menu;
		Gate(Make("Gate", ui, 0, 0), ui).target = menu.gameObject;
	}

	static void BuildLevel(GameObject ui)
	{
		var fit = ui.AddComponent<ResolutionSetupGame>();
		(fit.Reference, fit.ReferenceBG) = (GameAtlas, GameBG);
		var game = Make("Game", ui, 0, 0);
		var drag = game.AddComponent<DragEngine2>();
		var manager = game.AddComponent<GameManager>();
		(drag.take, drag.back, drag.place, drag.interact) = (new() { name = "take" }, new() { name = "back" }, new() { name = "place" }, new() { name = "interact" });
		(manager.won, manager.animal) = (new() { name = "won" }, new() { name = "animal" });
		drag.emitter = Make("Sparks", ui, 0, 0).AddComponent<ParticleEmitter>();
		manager.emitter = Make("Fireworks", ui, 0, 0).AddComponent<ParticleSystem>();
		// Piece1 starts at (60, 60) with its outline at (300, 200); Piece2 starts at (60, 160)
		// with its outline at (400, 200).
		manager.pieces = new[] { Piece(ui, "Piece1", 60, 300), Piece(ui, "Piece2", 160, 400) };
		manager.pieces[1].AddComponent<AudioSource>();
		var bird = Make("Bird", ui, 200, 280, 40, "Interact");
		bird.AddComponent<Animation>();
		bird.AddComponent<AudioSource>();
		var exit = Make("Exit", ui, 440, 280, 40, "Exit");
		exit.AddComponent<UIWidget>().color = new Color(1, 1, 1, 0.33f);
		drag.exitArea = Make("Exit Area", ui, 440, 40, 80);
		drag.exitArea.SetActive(false);
		Make("Button - Info", ui, 40, 280, 40);
		var controls = Make("Controls", ui, 0, 0);
		Gate(controls, ui);
		controls.AddComponent<ControlsGame>();
		Make("Sun", ui, 240, 160).AddComponent<Rotate>();
	}

	// a piece at (60, y) and its outline, named like it + "c", at (x, 200)
	static GameObject Piece(GameObject ui, string name, float y, float x)
	{
		// The outline is made first and left untagged; only the piece gets the Drag tag.
		Make(name + "c", ui, x, 200, 40);
		var piece = Make(name, ui, 60, y, 40, "Drag");
		piece.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		piece.AddComponent<UIWidget>().depth = 4;
		piece.AddComponent<Animation>();
		return piece;
	}

	static TapGestureRecognizer1 Gate(GameObject host, GameObject ui)
	{
		var gate = host.AddComponent<TapGestureRecognizer1>();
		// Three seconds is thirty frames of FrameTime.
		gate.MinDuration = 3;
		gate.ParentsLabel = Make("Parents", ui, 240, 300);
		gate.ParentsLabel.AddComponent<UILabel>();
		gate.ParentsLabel.SetActive(false);
		return gate;
	}

	// an object under the parent at (x, y), with a box collider of that size when it has one
	static GameObject Make(string name, GameObject parent, float x, float y, float size = 0, string tag = "Untagged")
	{
		var g = new GameObject(name) { tag = tag };
		// The parent is set first, so the position set next is relative to the parent; the scale
		// stays at one.
		g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y);
		if (size > 0) g.AddComponent<BoxCollider>().size = new Vector3(size, size);
		return g;
	}
}
