/*
 * Fills the help window's title, three text blocks and OK button from the locale dictionary each
 * time the window is enabled.
 */
using UnityEngine;

public class BearWindowHelpWindow : Window
{
    [SerializeField] private UILabel title;
    [SerializeField] private UILabel firstBlock;
    [SerializeField] private UILabel secondBlock;
    [SerializeField] private UILabel thirdBlock;
    [SerializeField] private UILabel okButtonLabel;
        
    void OnEnable()
    {
        title.text = Lang.localeDictionary["flash:1518517043611"];
        firstBlock.text = Lang.localeDictionary ["flash:1518511065164"];
        secondBlock.text = Lang.localeDictionary ["flash:1518511166907"];
        thirdBlock.text = Lang.localeDictionary ["flash:1518511204979"];
        okButtonLabel.text = Lang.localeDictionary ["flash:1382952380298"];
    }
}
