/*
 * Drives the example host with typed input lines and checks what it prints and what the built
 * scenes hold. Play starts a new run: it clears the static state that outlives a run (PlayerPrefs,
 * the Menu and IAPManager statics, Store.Pays and the localization language), sends the console to
 * a fresh writer, starts the game and types the lines. Type goes on in the same run and gives only
 * what its lines printed. Find and Alpha read objects of the current scene by name. Tests run one
 * at a time because all this state is static.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Level1 taps the Level1 menu button. Place1 and Place2 drag Piece1 and Piece2 from their
	/// starts onto their outlines at (300, 200) and (400, 200), then wait three frames.
	/// </summary>
	const string Level1 = "down 40 160\nup\n", Place1 = "down 60 60\nmove 300 200\nup\nwait 0.3\n", Place2 = "down 60 160\nmove 400 200\nup\nwait 0.3\n";
	/// <summary>
	/// HoldPremium holds the Level5 button for three seconds, the gate's MinDuration. Home holds
	/// the level's button at (40, 280) a little longer, then runs one more frame.
	/// </summary>
	const string HoldPremium = "down 320 160\nwait 3\nup\n", Home = "down 40 280\nwait 3.1\nup\nwait 0.1\n";

	// a new run of the example with the typed lines; gives what it printed
	static string Play(string lines = "", int width = 1024, int height = 768, SystemLanguage language = SystemLanguage.English)
	{
		PlayerPrefs.DeleteAll();
		(Menu.purchased, Menu.menuActive, IAPManager.m_Singleton, Store.Pays) = (false, true, null, false);
		Localization.instance.currentLanguage = "English";
		Console.SetOut(output = new());
		Game.Start(width, height, language);
		// output is read before Type swaps in a new writer, so the result holds the start's lines
		// followed by those of the typed lines.
		return output + Type(lines);
	}

	static StringWriter output;

	static string Type(string lines)
	{
		Console.SetOut(output = new());
		foreach (var line in lines.Split('\n')) Game.Run(line);
		return output.ToString();
	}

	/// <summary>
	/// Gives the first match by name in the current scene and throws when there is none.
	/// </summary>
	static GameObject Find(string name) => Engine.scene.First(g => g.name == name);
	static float Alpha(string name) => Find(name).GetComponent<UIWidget>().color.a;

	[Theory]
	[InlineData(SystemLanguage.French, "French")]
	[InlineData(SystemLanguage.Dutch, "English")]
	public void StartsInTheSystemLanguageWhenSupported(SystemLanguage system, string chosen)
	{
		// The menu is the last scene a plain start loads.
		Assert.EndsWith("scene Loader\nscene Main Menu\n", Play(language: system));
		Assert.Equal(chosen, Localization.instance.currentLanguage);
	}

	[Fact]
	public void BackKeyInALevelShowsTheLockToast()
	{
		Assert.Contains("La touche retour est verrouillée", Play(Level1 + "key Escape", language: SystemLanguage.French));
	}

	[Theory]
	[InlineData(480, 320, "atlas Menu -> SD\natlas Menu 1 -> SD 1\natlas Menu 2 -> SD 2\natlas Menu 3 -> SD 3\natlas MenuBG -> BG-SD\n", 661)]
	[InlineData(2048, 1536, "atlas MenuBG -> itself\n", 768)]
	public void MenuFitsTheScreen(int width, int height, string atlases, int manualHeight)
	{
		// Only the menu's atlases change in the menu scene; the game atlases still point to
		// themselves.
		Assert.Contains(atlases + "atlas Game -> itself\natlas GameBG -> itself\nmanualHeight " + manualHeight, Play("show", width, height));
	}

	[Theory]
	[InlineData(480, 320, "SD", 683)]
	[InlineData(2048, 1536, "HD", 768)]
	public void LevelFitsTheScreenAndBlanksOnLeaving(int width, int height, string quality, int manualHeight)
	{
		Assert.Contains($"Game -> Level1-{quality}\natlas GameBG -> Level1BG-{quality}\nmanualHeight {manualHeight}", Play(Level1 + "show", width, height));
		// Going home from a level points the game atlases at the blank ones.
		Assert.Contains("Game -> Blank\natlas GameBG -> BlankBG\n", Type(Home + "show"));
	}

	[Fact]
	public void RotateTurnsClockwise()
	{
		Play(Level1);
		float start = Find("Sun").transform.eulerAngles.z;
		Type("wait 1");
		// One second is ten frames of 0.1 s; the z angle must fall by 36 degrees, to two decimal
		// places.
		Assert.Equal(-36, Find("Sun").transform.eulerAngles.z - start, 2);
	}

	[Fact]
	public void PieceTouchedGoesBackOrDraggedSnapsOntoItsOutline()
	{
		Play(Level1);
		var piece = Find("Piece1");
		// The down frame and two more.
		Assert.Contains("sound take", Type("down 60 60\nwait 0.2"));
		Assert.Equal((99, 1f), (piece.GetComponent<UIWidget>().depth, piece.transform.localScale.x));
		// Released without moving, the piece returns to depth 4 and scale 0.8.
		Type("up\nwait 0.5");
		Assert.Equal((4, 0.8f), (piece.GetComponent<UIWidget>().depth, piece.transform.localScale.x));
		Assert.Contains("sound place\nparticles Sparks emit at (300, 200, -100)", Type(Place1));
		// Once placed, the piece is tagged Interact and sits at its outline's x, and the outline
		// is hidden.
		Assert.Equal(("Interact", 300f, false), (piece.tag, piece.transform.position.x, Find("Piece1c").activeSelf));
	}

	[Fact]
	public void PieceDroppedOnAnotherOutlineGoesBack()
	{
		Play(Level1);
		var piece = Find("Piece1");
		// (400, 200) is Piece2's outline, not Piece1's.
		Assert.Contains("sound back", Type("down 60 60\nmove 400 200\nup\nwait 0.5"));
		Assert.Equal((60f, 60f, 0.8f, 4, "Drag"), (piece.transform.position.x, piece.transform.position.y, piece.transform.localScale.x, piece.GetComponent<UIWidget>().depth, piece.tag));
	}

	[Fact]
	public void InteractPlaysItsAnimationAndSound()
	{
		// The bird sits at (200, 280).
		Assert.Contains("animation Bird\nsound Bird\n", Play(Level1 + "down 200 280\nup"));
		// A placed piece, now tagged Interact, plays its animation like the bird, but with the
		// interact clip.
		Assert.Contains("animation Piece1\nsound interact\n", Type(Place1 + "down 300 200\nup"));
	}

	[Fact]
	public void FinishedPuzzleCelebratesThenLoadsTheNextLevel()
	{
		// wait 12 is 120 frames, enough for the celebration and the load of Level2.
		Assert.Contains("sound animal\nanimation Piece1\nanimation Piece2\nparticles Fireworks play\nsound won\nparticles Fireworks stop\nparticles Fireworks clear\nscene Level2", Play(Level1 + Place1 + Place2 + "wait 12"));
	}

	[Theory]
	[InlineData(false, "Main Menu")]
	[InlineData(true, "Level5")]
	public void LastFreeLevelLeadsOnOnlyWhenPurchased(bool purchased, string next)
	{
		// (250, 160) is the Level4 button, the last one that sends OnClick.
		Play("down 250 160\nup");
		// Set once Level4 has loaded, before its puzzle is finished.
		Menu.purchased = purchased;
		Assert.EndsWith("scene " + next + "\n", Type(Place1 + Place2 + "wait 12"));
	}

	[Fact]
	public void ExitFadesBackOrLeavesFromItsArea()
	{
		// Pressing the exit button shows the exit area and makes the button opaque.
		Play(Level1 + "down 440 280");
		Assert.Equal((true, 1f), (Find("Exit Area").activeSelf, Alpha("Exit")));
		// Released away from the area: the area hides, and the button fades back to 0.33 and
		// returns to x 440.
		Type("move 300 100\nup\nwait 0.2");
		Assert.Equal((false, 0.33f, 440f), (Find("Exit Area").activeSelf, Alpha("Exit"), Find("Exit").transform.position.x));
		// Dragged from the button onto the area at (440, 40), the level ends and the menu loads.
		Assert.Contains("particles Fireworks stop\nparticles Fireworks clear\nscene Main Menu", Type("down 440 280\nmove 440 40\nup"));
	}

	[Fact]
	public void LevelButtonLoadsTheLevelAndTheMenuKeepsItsPosition()
	{
		Play();
		// Set by hand so that its survival across a level and back can be checked.
		Find("Scroll Bar").GetComponent<UIScrollBar>().scrollValue = 0.5f;
		Assert.Contains("sound click\nscene Level1", Type(Level1));
		Type(Home);
		Assert.Equal(0.5f, Find("Scroll Bar").GetComponent<UIScrollBar>().scrollValue);
	}

	[Fact]
	public void MenuIsLockedUnlessThePurchaseIsRemembered()
	{
		Play();
		var listener = IAPManager.m_Singleton;
		Assert.Equal((true, 0.5f, 1f), (Find("Shop").activeSelf, Alpha("Level5"), Alpha("Level4")));
		// Set before the menu is rebuilt, so the new Menu reads it.
		PlayerPrefs.SetString("Active", "false");
		Type(Level1 + Home);
		// The singleton outlives the reload and is pointed at the new Menu.
		Assert.Equal((listener, Find("Menu").GetComponent<Menu>(), false), (IAPManager.m_Singleton, listener.M, Find("Level5").activeSelf));
		PlayerPrefs.SetString("Control", "true");
		Type(Level1 + Home);
		Assert.Equal((false, 1f, true), (Find("Shop").activeSelf, Alpha("Level5"), Menu.purchased));
	}

	[Fact]
	public void HeldPremiumButtonAsksTheStoreWhichAnswersUnpaid()
	{
		Assert.Contains("The purchase was not completed.", Play(HoldPremium));
		// A second later, a three-second hold away from the buttons prints nothing.
		Assert.Empty(Type("wait 1\ndown 500 50\nwait 3\nup"));
		Menu.menuActive = false;
		IAPManager.m_Singleton.Restore();
		// Store.RestoreTransactions reports success at once, yet nothing becomes purchased.
		Assert.Equal((true, false), (Menu.menuActive, Menu.purchased));
	}

	[Fact]
	public void PremiumTapWhileLockedDoesNothing()
	{
		// A plain tap on Level5 loads nothing.
		Assert.EndsWith("scene Main Menu\n", Play("down 320 160\nup\nwait 1"));
	}

	[Fact]
	public void PaidPurchaseUnlocksLaterMenus()
	{
		Play();
		Store.Pays = true;
		Assert.Contains("Thank you for your purchase!", Type(HoldPremium));
		Assert.Contains("scene Level5", Type(Level1 + Home + "down 320 160\nup"));
	}

	[Fact]
	public void PurchaseWithNoStoreSaysSo()
	{
		// Only redirects the console: no run is started, and this listener is never passed to
		// UnityPurchasing.Initialize.
		Type("");
		new UnityIAPStoreListener().Purchase();
		Assert.Contains("The store cannot be reached.", output.ToString());
	}

	[Fact]
	public void HomeButtonHeldCountsDownThenLeaves()
	{
		// 1.5 s into the three-second hold, the parents label is showing.
		Play(Level1 + "down 40 280\nwait 1.5");
		Assert.Equal((true, "For parents: hold for 2 seconds"), (Find("Parents").activeSelf, Find("Parents").GetComponent<UILabel>().text));
		// 1.6 s more passes the three seconds.
		Assert.Contains("scene Main Menu", Type("wait 1.6\nup"));
	}

	[Fact]
	public void HomeButtonReleasedEarlyDoesNothing()
	{
		// Released after one second, the three seconds that follow load nothing, so Level1 is
		// still the last scene printed.
		Assert.EndsWith("scene Level1\n", Play(Level1 + "down 40 280\nwait 1\nup\nwait 3"));
		Assert.False(Find("Parents").activeSelf);
	}
}
