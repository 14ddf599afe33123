/*
 * Forces a fixed aspect ratio, 1.5 by default, on the GUI camera at Start.
 */
using UnityEngine;

public class GUICamera_Aspect : MonoBehaviour 
{
    public Camera Cam;
    public float Aspect = 1.5f;

	void Awake () 
    {
        if (Cam == null)
        {
            Cam = GetComponent<Camera>();
        }
	}

    void Start()
    {
        Cam.aspect = Aspect;
    }
}
