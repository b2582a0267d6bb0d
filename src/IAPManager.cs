/*
 * On load, shows the menu unlocked if the saved "Control" key exists. Otherwise it locks the menu
 * and creates one shared store listener, or points an existing listener at this scene's Menu.
 */
using UnityEngine;
using UnityEngine.Purchasing;
public class IAPManager : MonoBehaviour 
{
	public static UnityIAPStoreListener m_Singleton;
	public Menu M;
	
	public void Awake()
	{
	if (PlayerPrefs.HasKey("Control"))
	{
	M.unlock();
	}
	else
	{
	M.plock();
    if (m_Singleton == null)
    {
		m_Singleton = new UnityIAPStoreListener();
		m_Singleton.M = M;
		m_Singleton.InitializeIAP();
	}
	else if (m_Singleton != null)
	{
		m_Singleton.M = M;
	}
	}
	}
}
