/*
 * Loads the current level's atlases by scene name, picking low or high resolution by screen
 * height, sets them as replacements, and sizes the UI root from the screen. On disable, it unloads
 * the level textures and points the references at blank atlases.
 */
using UnityEngine;

public class ResolutionSetupGame : MonoBehaviour
{	
	public UIAtlas Reference;
	public UIAtlas ReferenceBG;
	private string levelname;
	private UIAtlas myAtlas;
	private UIAtlas myAtlasBG;
	
	void Awake()
	{
		levelname = Application.loadedLevelName;
		int height = Screen.height;
		int width = Screen.width;

		// The loop repeats only while both atlases are null; it stops once either one has loaded.
		while (myAtlas == null && myAtlasBG == null)
		{
			if (height < 385)
			{
				// For a level named "Bus", this loads "Bus-SD" and "BusBG-SD".
				myAtlas = Resources.Load(levelname + "-SD", typeof(UIAtlas)) as UIAtlas;
				myAtlasBG = Resources.Load(levelname + "BG-SD", typeof(UIAtlas)) as UIAtlas;
			}
			else
			{
				myAtlas = Resources.Load(levelname + "-HD", typeof(UIAtlas)) as UIAtlas;
				myAtlasBG = Resources.Load(levelname + "BG-HD", typeof(UIAtlas)) as UIAtlas;
			}
		}
		ReferenceBG.replacement = myAtlasBG;
		Reference.replacement = myAtlas;
		
		// Multiplying by pixelSize again cancels it, so the height works out to screen height ×
		// 1024 / width. For example, 1280×800 gives 640.
		float scale = 1024f / Reference.pixelSize / width;
		
		int pixelHeight = Mathf.RoundToInt(height * scale * Reference.pixelSize);
		UIRoot root = gameObject.GetComponent<UIRoot>();
		root.manualHeight = pixelHeight;
		NGUITools.Broadcast("MakePixelPerfect");
		Resources.UnloadAsset(myAtlasBG.texture);
		Resources.UnloadAsset(myAtlas.texture);
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}
	void OnGUI()
	{
		GUI.Button(new Rect(0,0,1,1),string.Empty);
	}
	void OnDisable()
	{
		Resources.UnloadAsset(myAtlasBG.texture);
		Resources.UnloadAsset(myAtlas.texture);
		Resources.UnloadAsset(ReferenceBG.texture);
		Resources.UnloadAsset(Reference.texture);
		myAtlasBG = null;
		myAtlas = null;

		// The blank atlases take over the references, so they no longer point at this level's
		// atlases once the scene is left.
		while (myAtlas == null && myAtlasBG == null)
		{
			myAtlas = Resources.Load("Blank", typeof(UIAtlas)) as UIAtlas;
			myAtlasBG = Resources.Load("BlankBG", typeof(UIAtlas)) as UIAtlas;
		}
		ReferenceBG.replacement = myAtlasBG;
		Reference.replacement = myAtlas;
		
		Resources.UnloadAsset(myAtlasBG.texture);
		Resources.UnloadAsset(myAtlas.texture);
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}
}
