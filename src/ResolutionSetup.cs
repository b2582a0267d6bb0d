/*
 * Chooses texture atlases and the UI height for the menu from the screen size. Below 385 pixels of
 * height, the reference atlases switch to low-resolution ones from Resources, but only if the
 * first and background atlases both load. The UI root height is then derived from the background
 * atlas pixel size and the screen width. The loaded textures are unloaded when the component is
 * disabled.
 */
using UnityEngine;

public class ResolutionSetup : MonoBehaviour
{	
	public UIAtlas Reference;
	public UIAtlas Reference1;
	public UIAtlas Reference2;
	public UIAtlas Reference3;
	public UIAtlas ReferenceBG;
	private UIAtlas myAtlas;
	private UIAtlas myAtlas1;
	private UIAtlas myAtlas2;
	private UIAtlas myAtlas3;
	private UIAtlas myAtlasBG;
	
	void Awake()
	{
		int height = Screen.height;
		int width = Screen.width;
		
		if (height < 385)
		{
			myAtlas = Resources.Load("SD", typeof(UIAtlas)) as UIAtlas;
			myAtlas1 = Resources.Load("SD 1", typeof(UIAtlas)) as UIAtlas;
			myAtlas2 = Resources.Load("SD 2", typeof(UIAtlas)) as UIAtlas;
			myAtlas3 = Resources.Load("SD 3", typeof(UIAtlas)) as UIAtlas;
			myAtlasBG = Resources.Load("BG-SD", typeof(UIAtlas)) as UIAtlas;
			if (myAtlas != null && myAtlasBG != null)
			{
				Reference.replacement = myAtlas;
				Reference1.replacement = myAtlas1;
				Reference2.replacement = myAtlas2;
				Reference3.replacement = myAtlas3;
				ReferenceBG.replacement = myAtlasBG;
			}
		}

		// Example with pixelSize 1: width 960 gives 1.0667, which falls in the first band and
		// becomes 1. Width 800 gives 1.28, reduced to 1.2133. Width 1280 gives 0.8, which is left
		// as it is.
		float scale = 1024f / ReferenceBG.pixelSize / width;
		
		if ((scale > 1f ) && (scale <= 1.0666667f))
		{
			scale = 1f;
		}
		else if (scale > 1.0666667f)
		{
			scale -= 0.06666667f;
		}
		// Continuing the 800-wide example at 480 high: 480 × 1.2133 × 1 = 582.4, rounded to 582.
		int pixelHeight = Mathf.RoundToInt(height * scale * ReferenceBG.pixelSize);
		UIRoot root = gameObject.GetComponent<UIRoot>();
		root.manualHeight = pixelHeight;
		NGUITools.Broadcast("MakePixelPerfect");
		Resources.UnloadUnusedAssets();
	}
	
	void OnDisable()
	{
		if (myAtlas != null && myAtlasBG != null)
		{
			Resources.UnloadAsset(myAtlas.texture);
			Resources.UnloadAsset(myAtlas1.texture);
			Resources.UnloadAsset(myAtlas2.texture);
			Resources.UnloadAsset(myAtlas3.texture);
			Resources.UnloadAsset(myAtlasBG.texture);
		}
		Resources.UnloadUnusedAssets();
	}
}
