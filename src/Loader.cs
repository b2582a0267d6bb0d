/*
 * Sets the localization language to the device language when it is one of the eleven listed,
 * keeping the default otherwise, then loads the main menu.
 */
using UnityEngine;

class Loader : MonoBehaviour
{
	void Start()
	{
		string lang = Application.systemLanguage.ToString();
		if (lang == "English" || lang == "French" || lang == "Italian" || lang == "German" || lang == "Spanish" 
			|| lang == "Japanese" || lang == "Chinese" || lang == "Korean" || lang == "Portuguese"
			|| lang == "Russian" || lang == "Turkish")
		{
			Localization.instance.currentLanguage = lang;
		}
		Application.LoadLevel("Main Menu");
	}
}
