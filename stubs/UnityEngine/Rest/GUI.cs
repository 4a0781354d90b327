// Stands in for Unity's immediate-mode GUI: GUI, GUISkin, GUIStyle. Nothing is drawn and nothing is clicked,
// so buttons answer false.
namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize { get; set; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		private GUIStyle m_Label = new GUIStyle();

		public GUIStyle label { get { return m_Label; } set { m_Label = value; } }
	}

	public class GUI
	{
		private static GUISkin m_Skin;

		public static GUISkin skin
		{
			get
			{
				if (m_Skin == null)
					m_Skin = new GUISkin { name = "GameSkin" };
				return m_Skin;
			}
			set { m_Skin = value; }
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return false;
		}
	}
}
