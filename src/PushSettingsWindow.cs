/*
 * A window of push-notification toggles stored as one integer bitmask in prefs. On Start it reads
 * the mask, treats 0 as all bits set, and walks the bits to set each toggle. Each toggle change
 * flips its bit with XOR. The save button writes the mask back and closes the window.
 */
using System.Collections;
using SaveManagerNamespace;
using UnityEngine;

public class PushSettingsWindow : Window
{
    [SerializeField] private UILabel chooseButtonLabel;

    [SerializeField] private UILabel harvestLabel;
    [SerializeField] private UILabel animalsLabel;
    [SerializeField] private UILabel craftLabel;
    [SerializeField] private UILabel goldeDecorLabel;
    [SerializeField] private UILabel everyDayLabel;
    [SerializeField] private UILabel temporaryLabel;

    [SerializeField] private UIToggle harvestToggle;
    [SerializeField] private UIToggle animalsToggle;
    [SerializeField] private UIToggle craftToggle;
    [SerializeField] private UIToggle goldeDecorToggle;
    [SerializeField] private UIToggle everyDayToggle;
    [SerializeField] private UIToggle temporaryToggle;

    /// <summary>
    /// The working bitmask. It is changed only by XOR in OnToggleChange and persisted only by
    /// OnSaveButtonClick.
    /// </summary>
    private int _settings;

    /// <summary>
    /// Powers of two so each option is one bit; PrefsSaved occupies bit 1 and has no toggle.
    /// </summary>
    public enum PushSettings
    {
        PrefsSaved = 1,
        Harvest = 2,
        Animals = 4,
        Craft = 8,
        GoldenDecor = 16,
        EveryDay = 32,
        Temporary = 64
    }

    public readonly int Harvest = (int)PushSettings.Harvest;
    public readonly int Animals = (int)PushSettings.Animals;
    public readonly int Craft = (int)PushSettings.Craft;
    public readonly int GoldenDecor = (int)PushSettings.GoldenDecor;
    public readonly int EveryDay = (int)PushSettings.EveryDay;
    public readonly int Temporary = (int)PushSettings.Temporary;

    void Start()
    {
        SetLocales();
        LoadSettings();
    }

    private void SetLocales()
    {
        chooseButtonLabel.text = Lang.localeDictionary["flash:1382952380160"];

        harvestLabel.text = Lang.localeDictionary["flash:1485791399537"];
        animalsLabel.text = Lang.localeDictionary["flash:1485791531967"];
        craftLabel.text = Lang.localeDictionary["flash:1485791558527"];
        goldeDecorLabel.text = Lang.localeDictionary["flash:1485791583366"];
        everyDayLabel.text = Lang.localeDictionary["flash:1382952380042"];
        temporaryLabel.text = Lang.localeDictionary["flash:1485791644031"];
    }

    public void OnSaveButtonClick()
    {
        SoundManager.Instance.PlaySingle("Click");
        PrefsManager.SetObj(PrefsTypes.PushIDS, _settings);
        CloseWindow();
    }

    public void OnToggleChange(int pushID)
    {
        SoundManager.Instance.PlaySingle("ArrowClick");
        // XOR flips one bit: 255 ^ 8 gives 247, and applying 8 again restores 255. pushID must be
        // a single flag value for one toggle to map to one bit.
        _settings = _settings ^ pushID;
        print(_settings);
    }

    private void LoadSettings()
    {
        var mask = (int)PrefsManager.GetObj(PrefsTypes.PushIDS);

        // A stored 0 becomes 255, so every toggle starts on.
        if (mask == 0)
            mask = 255;

        _settings = mask;

        var primaryMask = 64;
        // Reads bits from 64 down to 2; the modulo strips the higher bits already handled. For 42:
        // 64 gives off, 32 on (left 10), 16 off, 8 on (left 2), 4 off, 2 on. The loop stops before
        // bit 1.
        while (primaryMask > 1)
        {
            var enabled = mask / primaryMask % 2 == 1;
            switch (primaryMask)
            {
                case 2:
                    harvestToggle.value = enabled;
                    break;
                case 4:
                    animalsToggle.value = enabled;
                    break;
                case 8:
                    craftToggle.value = enabled;
                    break;
                case 16:
                    goldeDecorToggle.value = enabled;
                    break;
                case 32:
                    everyDayToggle.value = enabled;
                    break;
                case 64:
                    temporaryToggle.value = enabled;
                    break;
            }
            mask = mask % primaryMask;
            primaryMask = primaryMask / 2;
        }
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        // Closing during the iTween scale-in could leave the window shrunk, so the scale is forced
        // back to full first.
        if (transform.localScale.x < 1)
            transform.localScale = Vector3.one;

        base.CloseWindow(CascadeClose);
    }
}
