/*
 * Toggles the create button between an active look and a disabled look by swapping the UIButton's
 * normal sprite name and showing or hiding a glow object.
 */
using UnityEngine;

public class AnimalInfoCreateBtn : MonoBehaviour
{
    [SerializeField] private string spriteNormalName = "YellowBttn50";
    [SerializeField] private string spriteDisableName = "GrayBttn52";
    [SerializeField]private GameObject glow;

    private UIButton _button;
    
    public void ChangeStatus( bool isActive )
    {
        // The UIButton is looked up on first use and cached, so ChangeStatus may be called before
        // Awake-time setup.
        if ( _button == null )
        {
            _button = GetComponent<UIButton>();
        }

        if ( isActive )
        {
            _button.normalSprite = spriteNormalName;
        }
        else
        {
            _button.normalSprite = spriteDisableName;
        }

        NGUITools.SetActive( glow, isActive );
    }

}
