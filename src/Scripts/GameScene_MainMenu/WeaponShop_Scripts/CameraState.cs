using UnityEngine;
using System.Collections;

// What the in-level weapon shop camera shows: a weapon class row, or one weapon up close.
public enum CameraState
{
	ClassView   = 0,
	WeaponView  = 1,
}
