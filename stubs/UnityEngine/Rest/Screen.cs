// Stands in for UnityEngine.Screen. There is no display: the size and density are plain settings, by default a
// 1280x720 landscape phone screen at 160 dpi (Android's baseline density).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 160f;
	}

	// Stands in for UnityEngine.Space (the frame a transform operation works in).
	public enum Space
	{
		Self = 1
	}
}
