/*
 * Sets the shared menu flag back to true when loaded, returns to the main menu on click, and shows
 * a localized toast when Escape is pressed.
 */
using UnityEngine;

public class ControlsGame : MonoBehaviour
{
	
	public static int Diff;
	
	void Awake() {
		Menu.menuActive = true;
	}
	
	void OnClick()
	{
		Application.LoadLevel("Main Menu");
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidHelper.ShowAndroidToastMessage(Localization.instance.Get("Lock"));
        }
	}
}
