// Stand-in for NGUI's UIRoot, written from this project's callers; not NGUI's code.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
