/*
 * Holds the main menu state. It restores the saved scroll position, switches premium entries
 * between the unlocked and locked look, and loads the level named after the clicked button. The
 * static purchased and menuActive flags are shared with other scripts. menuActive drops to false
 * on the first click or purchase request, so further clicks are ignored until some script sets it
 * back.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{	
	public AudioClip audioClip;
	public GameObject[] Premium;
	public static bool purchased = false;
	public static bool menuActive = true;
	public UIDraggablePanel Panel;
    public UIScrollBar Scroll;
	public GameObject HSButton, HRButton, RevButton, MoreButton;
	
	void Start()
	{
		if (PlayerPrefs.HasKey("mpos"))
		{
			Panel.SetDragAmount(PlayerPrefs.GetFloat("mpos"), 0.0f, false);
		}
		
		
	}
	
	/// <summary>
	/// Saves the "Control" key so the next launch unlocks without asking the store, and removes the
	/// "Active" key.
	/// </summary>
	public void unlock()
	{
		HSButton.SetActive(false);
		HRButton.SetActive(false);
		purchased = true;
		if (!PlayerPrefs.HasKey("Control"))
			PlayerPrefs.SetString("Control", "true");
		if (PlayerPrefs.HasKey("Active"))
			PlayerPrefs.DeleteKey("Active");
		Color col = new Color(1f,1f,1f,1f);
		
		foreach (GameObject g in Premium)
		{
			g.GetComponent<UIWidget>().color = col;
		}
	}
	
	/// <summary>
	/// Locked premium entries get alpha 0.5, the value the tap recognizer checks before asking for
	/// a purchase. The saved "Active" key, when present, decides whether those entries are shown.
	/// </summary>
	public void plock()
	{
		HSButton.SetActive(true);
		HRButton.SetActive(true);
		purchased = false;
		if (PlayerPrefs.HasKey("Control"))
			PlayerPrefs.DeleteKey("Control");
		Color col = new Color(1f,1f,1f,0.5f);
		foreach (GameObject g in Premium)
		{
			g.GetComponent<UIWidget>().color = col;
		}

		if (PlayerPrefs.HasKey("Active"))
		{
			if (PlayerPrefs.GetString("Active") == "true")
			{
				foreach (GameObject g in Premium)
				{
					g.SetActive(true);
				}
			}
			else
			{
				foreach (GameObject g in Premium)
				{
					g.SetActive(false);
				}
			}
		}
	}
	
	void CallIAP()
	{
		if (menuActive)
		{
		menuActive = false;
		IAPManager.m_Singleton.Purchase();
		}
 	}
	
	void OnClick(GameObject gameObject)
    {
		if (menuActive)
		{
			NGUITools.PlaySound(audioClip, 1.0f);
			menuActive = false;
			// Saves the scroll value so Start can restore the list position on return.
			PlayerPrefs.SetFloat("mpos", Scroll.scrollValue);
			Application.LoadLevel(gameObject.name);
		}
    }
	
	/// <summary>
	/// Premium entries load a level only once the unlock is purchased.
	/// </summary>
	void OnClickP(GameObject gameObject)
    {
		if (menuActive && purchased)
		{
			NGUITools.PlaySound(audioClip, 1.0f);
			menuActive = false;
			PlayerPrefs.SetFloat("mpos", Scroll.scrollValue);
			Application.LoadLevel(gameObject.name);
		}
    }
}
