// Stands in for Unity's UnityEngine.MeshCollider (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	// There are no meshes here: a mesh collider is a unit box (centered on its transform) scaled by the transform.
	public class MeshCollider : Collider
	{
	}
}
