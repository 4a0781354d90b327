/*
 * Prompt with an OK button and an optional close button. Init stores both callbacks and shows or
 * hides the close button. The click handlers just invoke the stored callbacks, so clicks before
 * Init do nothing. Labels are filled in Start.
 */
using UnityEngine;

public class NeedUpdateFromMarketWindow : MonoBehaviour
{
    [SerializeField] private UILabel messege;
    [SerializeField] private UILabel buttonLabel;
    [SerializeField] private GameObject closeButton;

    public delegate void Callback();

    private Callback OnOkClick;
    private Callback OnCloseClick;
    
    private void Start()
    {
        SetLocales();
    }

    private void SetLocales()
    {
        buttonLabel.text = Lang.localeDictionary["flash:1382952379731"];
        messege.text = Lang.localeDictionary["flash:1484326024764"];
    }

    public void Init(Callback okButtonDelegate, Callback closeButtonDelegate, bool canClose)
    {
        OnOkClick = okButtonDelegate;
        OnCloseClick = closeButtonDelegate;
        // With canClose false the close button is hidden, leaving only the OK button.
        NGUITools.SetActive(closeButton, canClose);
    }
    
    public void OkClick()
    {
        OnOkClick?.Invoke();
    }

    public void CloseWindow()
    {
        OnCloseClick?.Invoke();
    }
}
