// Stand-in for the project's ImageEffect_Grayscale camera effect, written from this project's callers; no rendering.
using UnityEngine;

// A camera effect: the death camera fades grayScaleAmount from 0 to 1.
public class ImageEffect_Grayscale : MonoBehaviour
{
	public float grayScaleAmount = 1f;
}
