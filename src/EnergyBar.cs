/*
 * Energy meter that tracks how much of a required amount is covered by Phantasy taken from the
 * player's stock and by energy given by friends. Plus and minus buttons and a draggable ball
 * change the stock part, with a short fill animation for ball moves. Every change goes through
 * SetProgressBarValue, which recomputes the capped total, updates the buttons, fill and label,
 * then raises the stock-taken and fill-status events. Initialize must run first, since the
 * required count is the divisor for the fill.
 */
using System;
using System.Collections;
using UnityEngine;


public class EnergyBar : MonoBehaviour
{
    [SerializeField] private EnergyButton minusEnergyButton;
    [SerializeField] private EnergyButton plusEnergyButton;
    [SerializeField] private UILabel needEnergyLabel;
    [SerializeField] private UISprite energyProgressBar;
    [SerializeField] private MovableEnergyBall energyBall;

    private int _requredEnergyCount;
    /// <summary>
    /// Sum of the friend and stock parts, capped at the required count.
    /// </summary>
    private int _currentEnergyValue;
    /// <summary>
    /// Energy from friends, which does not use stock.
    /// </summary>
    private int _energyNotFromStock;

    public int EnergyFromStock { get; private set; }

    #region Subs

    private void OnEnable()
    {
        minusEnergyButton.ButtonPress += OnEnergyButtonPress;
        plusEnergyButton.ButtonPress += OnEnergyButtonPress;

        energyBall.EnergyBallMoved += OnEnergyBallMove;
    }

    private void OnDisable()
    {
        minusEnergyButton.ButtonPress -= OnEnergyButtonPress;
        plusEnergyButton.ButtonPress -= OnEnergyButtonPress;

        energyBall.EnergyBallMoved -= OnEnergyBallMove;
    }

    private void OnEnergyBallMove( MovableEnergyBallDirection direction )
    {
        // Any direction other than Backward is treated as a forward move that tries to fill the
        // bar from stock.
        if ( direction != MovableEnergyBallDirection.Backward )
        {
            int phantasyCaunt = Stock.instance.GetMaterialCount( (int)SocialMaterials.Phantasy );

            // Nothing happens when the bar is already full or every unit of stock is already
            // taken.
            if ( _currentEnergyValue == _requredEnergyCount
                || phantasyCaunt == EnergyFromStock )
            {
                return;
            }

            // Example: required 10, friends 4, stock 20 gives a stock target of 6. With stock 3
            // the target is all 3, and the NotEnoughtEnergy event follows the animation.
            if ( phantasyCaunt + _energyNotFromStock >= _requredEnergyCount )
            {
                StartCoroutine( EnergyBarEffectCoro( _requredEnergyCount - _energyNotFromStock ) );
            }
            else
            {
                StartCoroutine( EnergyBarEffectCoro( phantasyCaunt, NotifyNotEnoughtEnergySubscribers ) );
            }
        }
        else
        {
            // A backward move returns all taken stock, unless none is taken.
            if ( EnergyFromStock == 0 )
            {
                return;
            }

            StartCoroutine( EnergyBarEffectCoro( 0 ) );
        }
    }

    #endregion

    #region NotifySubscribes

    public event Action NotEnoughtEnergy;

    public event Action<bool> EnergyBarFillStatus;

    public event Action<int> TakeEnergyFromStock;


    private void NotifyEnergyBarChangeSubscribers()
    {
        if ( EnergyBarFillStatus != null )
        {
            EnergyBarFillStatus( energyProgressBar.fillAmount >= 1.0f );
        }
    }

    private void NotifyTakeEnergyFromStockSubscribers()
    {
        if ( TakeEnergyFromStock != null )
        {
            TakeEnergyFromStock( EnergyFromStock );
        }
    }

    private void NotifyNotEnoughtEnergySubscribers()
    {
        if ( NotEnoughtEnergy != null )
        {
            NotEnoughtEnergy();
        }
    }

    #endregion

    #region Animations

    private IEnumerator EnergyBarEffectCoro( int targetPoint, Action callback = null )
    {
        // The fraction still missing, divided by 10: required 10 and current 0 give 0.1, so the
        // wait below is 0.36 seconds.
        float currentFilledAmount = ( _requredEnergyCount - _currentEnergyValue ) / ( float)_requredEnergyCount / 10;

        var maxTimeToWait = 0.4f;
        var timeToWait = maxTimeToWait - maxTimeToWait * currentFilledAmount;

        while ( timeToWait >= 0 )
        {
            timeToWait -= Time.deltaTime;

            // The bar empties when stock is being lowered toward the target and fills otherwise;
            // the true value is restored after the loop.
            float currentFillPercent = EnergyFromStock > targetPoint ? timeToWait / maxTimeToWait
                                                                     : (1 - ( timeToWait / maxTimeToWait ));
            energyProgressBar.fillAmount = currentFillPercent;
            energyBall.MoveBallFluently( currentFillPercent );

            yield return null;
        }

        // The stock value changes only after the animation, so listeners see the new amount once
        // it has finished.
        EnergyFromStock = targetPoint;
        SetProgressBarValue();
        energyBall.MoveBall( _currentEnergyValue );

        if ( callback != null )
        {
            callback();
        }
    }

    public void StartOutlineAnimation()
    {
        iTween.PunchScale(gameObject,
                          iTween.Hash("x", 1.1f,
                                      "y", 1.1f,
                                      "time", 0.55f,
                                      "easetype", iTween.EaseType.easeOutElastic));
    }

    public void StartArrowAnimation()
    {
        UIEffectGenerator.PlayEffectMark(plusEnergyButton.gameObject, 2f, new Vector2(0, 35f), Vector2.one);
    }
    #endregion

    public void Initialize( int requiredEnergyCount )
    {
        _currentEnergyValue = 0;
        _energyNotFromStock = 0;
        EnergyFromStock = 0;
        _requredEnergyCount = requiredEnergyCount;
        SetProgressBarValue();
        energyBall.Initialize( requiredEnergyCount );
    }

    public void AddEnergyNotFromStock( int energyCount )
    {
        // When friend energy is more than the room left, the overflow is taken back from stock,
        // never below zero: required 10, stock 8, friends 0, adding 5 leaves stock 5 and friends
        // 5.
        if ( _requredEnergyCount - EnergyFromStock - _energyNotFromStock < energyCount )
        {
            int takeFromStock = energyCount - ( _requredEnergyCount - EnergyFromStock - _energyNotFromStock );
            EnergyFromStock -= Math.Min( takeFromStock, EnergyFromStock );
        }
        _energyNotFromStock += energyCount;
        SetProgressBarValue();
        energyBall.MoveBall( _currentEnergyValue );
    }

    public void RemoveEnergyNotFromStock( int energyCount )
    {

        // Stock is not given back here, so the total can drop below the required count.
        _energyNotFromStock -= energyCount;
        SetProgressBarValue();
        energyBall.MoveBall( _currentEnergyValue );
    }

    private void OnEnergyButtonPress( int takenEnergyCount )
    {
        // Only positive steps are checked against stock; zero or negative steps are applied
        // directly.
        if ( !IsEnoughtEnergyForNextClick( takenEnergyCount ) && takenEnergyCount > 0 )
        {
            NotifyNotEnoughtEnergySubscribers();
            return;
        }

        EnergyFromStock += takenEnergyCount;
        SetProgressBarValue();
        energyBall.MoveBall( _currentEnergyValue );
    }

    private void SetProgressBarValue()
    {
        // The stock and friend parts can together exceed the requirement, so the sum is capped for
        // display and fill.
        _currentEnergyValue = _energyNotFromStock + EnergyFromStock;

        if ( _currentEnergyValue > _requredEnergyCount )
        {
            _currentEnergyValue = _requredEnergyCount;
        }

        CheckButtonsActiveStatus();

        energyProgressBar.fillAmount = (float)_currentEnergyValue / _requredEnergyCount;

        needEnergyLabel.text = string.Format( "{0}/{1}", _currentEnergyValue, _requredEnergyCount );

        // Stock listeners are told first, then fill listeners get true once fillAmount reaches 1.
        NotifyTakeEnergyFromStockSubscribers();
        NotifyEnergyBarChangeSubscribers();
    }

    private void CheckButtonsActiveStatus()
    {
        // Minus is hidden when no stock is taken, plus when the bar is full.
        if ( EnergyFromStock <= 0 )
        {
            NGUITools.SetActive( minusEnergyButton.gameObject, false );
        }
        else
        {
            NGUITools.SetActive( minusEnergyButton.gameObject, true );
        }

        if ( _currentEnergyValue >= _requredEnergyCount )
        {
            NGUITools.SetActive( plusEnergyButton.gameObject, false );
        }
        else
        {
            NGUITools.SetActive( plusEnergyButton.gameObject, true );
        }
    }

    private bool IsEnoughtEnergyForNextClick( int clickValue )
    {
        int phCount = Stock.instance.GetMaterialCount( (int)SocialMaterials.Phantasy );
        // Stock still free must cover the step: 10 in stock, 8 taken and a step of 3 fails.
        return ( phCount - EnergyFromStock >= clickValue );
    }
}
