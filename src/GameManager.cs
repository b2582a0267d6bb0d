/*
 * Counts placed pieces. When the count equals the number of pieces, it plays the finish sounds,
 * piece animations and particles, then after a delay loads the next level or the main menu.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour 
{	
	public AudioClip won;
	public AudioClip animal;
	public GameObject[] pieces;
	private int completed = 0;
	public ParticleSystem emitter;
	public bool rotate = true;
	
	IEnumerator Next()
	{
		// Waits 11 seconds in total before leaving the level.
		yield return new WaitForSeconds(5f + 6f);
		if (emitter)
		{
			emitter.Stop();
			emitter.Clear();
		}
		// The next level loads only if one exists and either the unlock is purchased or the
		// current index is below 5. For example, without a purchase, level 4 goes on to 5 and
		// level 5 returns to the menu.
		if ((Application.loadedLevel < (Application.levelCount - 1)) && (Menu.purchased || (Application.loadedLevel < 5)))
			Application.LoadLevel(Application.loadedLevel + 1);
		else
			Application.LoadLevel("Main Menu");
	}
	
	IEnumerator Won()
	{
		yield return new WaitForSeconds(2f);
		NGUITools.PlaySound(won, 1.0f);
	}
	
	public void Counter()
	{
		completed++;
		// Equality means the finish runs once, exactly when the last piece is counted.
		if (completed == pieces.Length)
		{
			if (animal)
			{
				NGUITools.PlaySound(animal, 1.0f);
			}
			StartCoroutine("Won");
			if (rotate)
			{
				foreach (GameObject g in pieces)
				{
					if (g.GetComponent<Animation>())
					{
						g.GetComponent<Animation>().Play();
					}
				}
			}
			if (emitter)
			{
				emitter.Play();
			}
			StartCoroutine("Next");
		}
	}
}
