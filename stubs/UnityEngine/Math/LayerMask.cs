// Stand-in for Unity's UnityEngine.LayerMask (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	// A bit mask of layers (bit n = layer n).
	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
