// Stand-in for NGUI's UIWidget (base of UILabel and UISprite), written from this project's callers; not NGUI's code.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	Material mMaterial;

	// Tint of the widget (white by default). Setting it keeps the value as is.
	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	// Shortcut for color.a.
	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	// The material the widget is drawn with. The scene may set it; otherwise the first read creates one
	// (named after the widget), so `label.material.color = ...` works as it does with a font's material.
	public virtual Material material
	{
		get
		{
			if (mMaterial == null)
			{
				mMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
				mMaterial.name = name;
			}
			return mMaterial;
		}
	}
}
