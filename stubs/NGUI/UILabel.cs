// Stand-in for NGUI's UILabel, written from this project's callers; not NGUI's code.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";

	// The text shown (never null).
	public string text
	{
		get { return mText; }
		set { mText = value == null ? "" : value; }
	}
}
