// Stand-in for Unity's UnityEngine.LayerMask (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	// A bit mask of layers (bit n = layer n).
	public struct LayerMask
	{
		int m_Mask;

		static readonly string[] s_Names = CreateNames();

		static string[] CreateNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			return names;
		}

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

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

		// -1 when no layer has that name.
		public static int NameToLayer(string layerName)
		{
			if (layerName == null)
				return -1;
			for (int i = 0; i < s_Names.Length; i++)
				if (s_Names[i] == layerName)
					return i;
			return -1;
		}

		// "" for an unnamed layer.
		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= s_Names.Length)
				return "";
			return s_Names[layer] ?? "";
		}
	}
}
