// Stand-in for Unity's GlowEffect image effect (Pro Standard Assets), written from this project's callers; no rendering.
using UnityEngine;

// A camera effect: the morgue end scene fades glowIntensity.
public class GlowEffect : MonoBehaviour
{
	public float glowIntensity = 1.5f;
}
