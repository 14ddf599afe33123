// Stand-in for Unity's MotionBlur image effect (Pro Standard Assets), written from this project's callers; no rendering.
using UnityEngine;

// A camera effect: the game sets blurAmount (0..0.92) while the camera shakes.
public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}
