using UnityEngine;
using System.Collections;

// Helpers of the third-person camera system.
public static class TP_Helper
{
	public struct ClipPlanePoints
	{
		public Vector3 UpperLeft;
		public Vector3 UpperRight;
		public Vector3 LowerLeft;
		public Vector3 LowerRight;
	}
	
	// The four corners of the main camera's near clip plane, as if the camera stood at pos
	// (with its current rotation, field of view and aspect).
	public static ClipPlanePoints ClipPlaneAtNear(Vector3 pos)
	{
		ClipPlanePoints clipPlanePoints = new ClipPlanePoints();
		
		Camera cam = Camera.main;
		if(cam == null && TP_Camera.Instance != null)
			cam = TP_Camera.Instance.camera;
		
		if(cam == null)
		{
			// no camera: the plane shrinks to the point itself
			clipPlanePoints.UpperLeft = pos;
			clipPlanePoints.UpperRight = pos;
			clipPlanePoints.LowerLeft = pos;
			clipPlanePoints.LowerRight = pos;
			return clipPlanePoints;
		}
		
		Transform camTransform = cam.transform;
		float distance = cam.nearClipPlane;
		float halfFOV = (cam.fieldOfView * 0.5f) * Mathf.Deg2Rad;
		float height = distance * Mathf.Tan(halfFOV);
		float width = height * cam.aspect;
		
		Vector3 center = pos + camTransform.forward * distance;
		Vector3 right = camTransform.right * width;
		Vector3 up = camTransform.up * height;
		
		clipPlanePoints.UpperLeft = center - right + up;
		clipPlanePoints.UpperRight = center + right + up;
		clipPlanePoints.LowerLeft = center - right - up;
		clipPlanePoints.LowerRight = center + right - up;
		
		return clipPlanePoints;
	}
}
