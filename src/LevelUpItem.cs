/*
 * Holds a sid, title label and sprite for one level-up entry.
 */
using UnityEngine;

public class LevelUpItem : MonoBehaviour
{
    public int sid;
    public UILabel titleLabel;
	public UI2DSprite sprite;

    private LevelUpWindow window;
}
