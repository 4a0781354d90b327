/*
 * Shows the selected animal's details next to an energy bar and decides whether the animal can be
 * created. Initialize fills the view and resets the bar to the animal's price. Friend
 * contributions arrive through AddEnergyToEnergyBar and RemoveEnergyFromEnergyBar and are both
 * recorded in a dictionary and pushed into the bar. The bar's events update the remaining-stock
 * counter and the create button state, and can open a purchase window. ClickCreateBtn hands the
 * stock energy, the friend map and the animal's Sid to CreateAnimalCommand once the bar is full.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class AnimalInfo : MonoBehaviour
{
    [SerializeField] private UILabel energyCounter;

    [SerializeField] private UILabel animalName;

    [SerializeField] private UILabel lifeTimeLabel;
    [SerializeField] private UILabel lifeTime;
    [SerializeField] private UI2DSprite animalIco;

    [SerializeField] private UILabel bonusTimeLabel;
    [SerializeField] private UILabel bonusTime;
    [SerializeField] private UI2DSprite bonusIco;
    [SerializeField] private UILabel bonusName;

    [SerializeField] private EnergyBar energyBar;

    [SerializeField] private UILabel createBtnLabel;
    [SerializeField] private AnimalInfoCreateBtn createBtn;

    private AnimalDTO _animalData;
    /// <summary>
    /// Energy given by each friend, keyed by FacebookId. It is null until the first Initialize
    /// call, and each later call replaces it, so earlier friend contributions are dropped.
    /// </summary>
    private Dictionary<string, int> _friendsEnergy;
    /// <summary>
    /// Copy of the bar's last reported fill state, read by ClickCreateBtn.
    /// </summary>
    private bool _energyBarFilled = false;

    private void OnEnable()
    {
        // Runs before the handlers are subscribed, so each enable starts with the create button
        // disabled and raises EnergyBarFilled(false) to listeners.
        OnEnergyBarFillStatus( false );

        energyBar.TakeEnergyFromStock += OnTakeFromStock;
        energyBar.EnergyBarFillStatus += OnEnergyBarFillStatus;
        energyBar.NotEnoughtEnergy += OpenPurchaseWindow;
    }

    private void OnDisable()
    {
        energyBar.TakeEnergyFromStock -= OnTakeFromStock;
        energyBar.EnergyBarFillStatus -= OnEnergyBarFillStatus;
        energyBar.NotEnoughtEnergy -= OpenPurchaseWindow;
    }

    public event Action<bool> EnergyBarFilled;

    public void Initialize( AnimalDTO animalData )
    {
        if ( animalData == null )
        {
            throw new ArgumentNullException( "AnimalInfo! animalData is null" );
        }

        // Choosing the animal that is already shown punches the energy bar; the data is still
        // replaced and the bar reset below.
        if ( _animalData != null )
        {
            if ( _animalData.Sid == animalData.Sid )
            {
                energyBar.StartOutlineAnimation();
            }
        }

        _animalData = animalData;

        // The animal's Price becomes the bar's required energy, and the bar's counters go back to
        // zero.
        energyBar.Initialize( _animalData.Price );

        _friendsEnergy = new Dictionary<string, int>();

        InitView();
    }

    public void AddEnergyToEnergyBar( FriendItem friendItem, int energyCount )
    {
        // Dictionary.Add throws if the same FacebookId is added twice without a removal in
        // between.
        _friendsEnergy.Add( friendItem.FacebookId, energyCount );
        energyBar.AddEnergyNotFromStock( energyCount );
    }

    public void RemoveEnergyFromEnergyBar( FriendItem friendItem, int energyCount )
    {
        // Removes the friend's entry whatever its amount, then takes the given count back out of
        // the bar.
        _friendsEnergy.Remove( friendItem.FacebookId );
        energyBar.RemoveEnergyNotFromStock( energyCount );
    }

    public void PickOutEnergyBar()
    {
        energyBar.StartOutlineAnimation();
    }

    public void PlayBarArrowAnim()
    {
        energyBar.StartArrowAnimation();
    }

    private void InitView()
    {
        animalName.text = _animalData.Name;

        lifeTimeLabel.text = Lang.localeDictionary["flash:1512577534914"];
        lifeTime.text = _animalData.LifeTime;
        animalIco.sprite2D = _animalData.Ico;
        SpriteManager.MakeSpritePerfect( animalIco, 166, 123 );

        bonusTimeLabel.text = Lang.localeDictionary["flash:1512577577242"];
        bonusTime.text = _animalData.BonusTime;
        bonusIco.sprite2D = _animalData.BonusItemIco;
        bonusName.text = _animalData.BonusName;

        createBtnLabel.text = Lang.localeDictionary["flash:1382952379978"];
    }

    private void OnTakeFromStock( int takenPhantasyAmount )
    {
        // Shows stock left after the bar's claim: for example 12 Phantasy in stock and 5 taken
        // gives "7".
        energyCounter.text = ( Stock.instance.GetMaterialCount( (int)SocialMaterials.Phantasy ) - takenPhantasyAmount ).ToString();
    }

    private void OnEnergyBarFillStatus( bool isFilled )
    {
        if ( EnergyBarFilled != null )
        {
            EnergyBarFilled( isFilled );
        }
        _energyBarFilled = isFilled;
        createBtn.ChangeStatus( isFilled );
    }

    private void OpenPurchaseWindow()
    {
        var windowHelper = new WindowManagerHelper();
        windowHelper.OpenPurchaseWindow( 4, WindowPriority.OverOtherWindows );
        CustomLogger.DebugLogger.Log(null, "Not enought energy window required", CustomLogger.LogColor.Mystic, CustomLogger.LogPriority.Critical);
    }

    public void ClickCreateBtn()
    {
        // The create command runs only when the bar has reported itself full; otherwise the bar is
        // punched to draw attention.
        if ( _energyBarFilled )
        {
            CreateAnimalCommand.Instance.Execute( energyBar.EnergyFromStock, _friendsEnergy, _animalData.Sid );
        }
        else
        {
            PickOutEnergyBar();
        }
    }
}
