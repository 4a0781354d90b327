// Stands in for Unity UI's Image (UnityEngine.UI) and its base chain Graphic, MaskableGraphic and UIBehaviour
// (UnityEngine.EventSystems). Nothing is drawn; an image holds its fill amount.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		private float m_FillAmount = 1f;

		// Clamped to 0..1 as in Unity.
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}
}
