/*
 * Spins the object around its z axis by -36 degrees per second, one full turn every ten seconds.
 */
using UnityEngine;

public class Rotate : MonoBehaviour 
{
	void Update () 
	{
		transform.Rotate (0.0f, 0.0f, -360.0f * Time.deltaTime / 10.0f);
	}
}
