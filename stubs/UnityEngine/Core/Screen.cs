// Stand-in for Unity's UnityEngine.Screen and Resolution (Unity 4 API), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public sealed class Screen
	{
		static int widthValue = 1024;
		static int heightValue = 768;
		static bool fullScreenValue = true;
		static bool showCursorValue = true;
		static bool lockCursorValue;

		internal static void Reset()
		{
			widthValue = 1024;
			heightValue = 768;
			fullScreenValue = true;
			showCursorValue = true;
			lockCursorValue = false;
			sleepTimeout = -2;
		}

		public static int width
		{
			get { return widthValue; }
		}

		public static int height
		{
			get { return heightValue; }
		}

		public static bool fullScreen
		{
			get { return fullScreenValue; }
			set { fullScreenValue = value; }
		}

		public static bool showCursor
		{
			get { return showCursorValue; }
			set { showCursorValue = value; }
		}

		public static bool lockCursor
		{
			get { return lockCursorValue; }
			set { lockCursorValue = value; }
		}

		public static int sleepTimeout { get; set; }

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = widthValue;
				r.height = heightValue;
				// The refresh rate is fixed at 60 here, while Unity reports the display's real
				// rate.
				r.refreshRate = 60;
				return r;
			}
		}

		public static Resolution[] resolutions
		{
			get { return new Resolution[] { currentResolution }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			SetResolution(width, height, fullscreen, 0);
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			// preferredRefreshRate is ignored here, unlike Unity, which uses it to pick the
			// display mode.
			if (width > 0)
				widthValue = width;
			if (height > 0)
				heightValue = height;
			fullScreenValue = fullscreen;
		}
	}
}
