// Stands in for Unity's UnityEngine.SystemInfo (Unity 4 API), written for this project.
namespace UnityEngine
{
	// Fixed answers about the device; the host may set them (e.g. SystemInfo.graphicsPixelFillrate = 6000).
	public static class SystemInfo
	{
		public static string graphicsDeviceVendor { get; set; }
		public static int graphicsDeviceVendorID { get; set; }
		// Megapixels per second; -1 means unknown, as Unity answers on such devices.
		public static int graphicsPixelFillrate { get; set; }
		public static int graphicsShaderLevel { get; set; }
		public static bool supportsImageEffects { get; set; }

		static SystemInfo()
		{
			ResetState();
		}

		internal static void ResetState()
		{
			graphicsDeviceVendor = "Stand-in";
			graphicsDeviceVendorID = 0;
			graphicsPixelFillrate = -1;
			graphicsShaderLevel = 30;
			supportsImageEffects = true;
		}
	}
}
