/*
 * Holds references to a title label, a count label and a sprite.
 */
using UnityEngine;

public class PremiumAdditionalItem : MonoBehaviour
{
	public UILabel title;
	public UILabel count;
	public UI2DSprite sprite;
}
