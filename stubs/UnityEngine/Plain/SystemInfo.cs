// Stands in for Unity's UnityEngine.SystemInfo (Unity 4 API), written for this project.
namespace UnityEngine
{
	// Fixed answers about the device; the host may set them (e.g. SystemInfo.graphicsPixelFillrate = 6000).
	public static class SystemInfo
	{
		public static string graphicsDeviceVendor { get; set; } = "Stand-in";
		public static int graphicsDeviceVendorID { get; set; } = 0;
		// Megapixels per second; -1 means unknown, as Unity answers on such devices.
		public static int graphicsPixelFillrate { get; set; } = -1;
		public static int graphicsShaderLevel { get; set; } = 30;
		public static bool supportsImageEffects { get; set; } = true;
	}
}
