// Stand-in for Unity's AntialiasingAsPostEffect image effect (Standard Assets), written from this project's callers; no rendering.
using UnityEngine;

// A camera effect the game switches on and off (enabled).
public class AntialiasingAsPostEffect : MonoBehaviour
{
}
