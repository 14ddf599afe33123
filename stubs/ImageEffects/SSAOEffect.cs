// Stand-in for Unity's SSAOEffect image effect (Pro Standard Assets), written from this project's callers; no rendering.
using UnityEngine;

// A camera effect the game switches on and off (enabled).
public class SSAOEffect : MonoBehaviour
{
}
