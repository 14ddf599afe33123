/*
 * Loads the saved score once, when the scene starts.
 */
using UnityEngine;

public class SaveGame : MonoBehaviour
{
	void Start ()
	{
		SaveGame_Helper.LoadScore();
	}
}
