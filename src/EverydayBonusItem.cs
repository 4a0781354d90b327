/*
 * Drives one card in a daily-bonus row. Initialization fills the card from the bonus data model
 * for its item index and leaves it showing its back. SetupComponents then sets the day label, the
 * check mark and the resting position by comparing that index with the current day, and it starts
 * a flip for today and for later days. RotateCard is one flip step: it alternates forward and
 * reverse plays of the rotation tween and swaps the back and face objects at the half turn.
 * ForwardMoveAnim enlarges and raises the card with added tweens, and MakePrticles speeds up the
 * star particles, then slows them down before calling back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EverydayBonusItem : MonoBehaviour {
    public ParticleSystem _stars;
    /// <summary>
    /// First child of _stars; it is looked up in MakePrticles and kept at the same playback speed
    /// as its parent.
    /// </summary>
    ParticleSystem _star_child_1;
    public UILabel dayLabel;
    public UISprite background;
    public UILabel titleLabel;
    public UILabel count;
    public UI2DSprite sprite;
    public GameObject[] glow;
    public UIFont FontActiveCard;
    public UIFont FontInActiveCard;

    [SerializeField]
    GameObject mark;

    [SerializeField] GameObject glowBacking;

    /// <summary>
    /// Label styles for today's card (spacing -10, size 45) and for every other card (spacing -2,
    /// size 40).
    /// </summary>
    int spacingActive = -10;
    int spacingInActive = -2;
    int dayLabelSizeInActive = 40;
    int dayLabelSizeActive = 45;

    /// <summary>
    /// Карточка лицом к сердцу
    /// </summary>
    public GameObject face;
    /// <summary>
    /// Карточка спиной к сердцу
    /// </summary>
    public GameObject back;

    GameObject _starChild1Go;

    [SerializeField]
    TweenRotation tweenRotation;
    TweenHeight _tweenHeight;

    /// <summary>
    /// Base depth the card's sprites are layered around: ForwardMoveAnim puts the glow one below it
    /// and the back sprite one above it, and RotateCard lifts the glow to one above it on today's
    /// card.
    /// </summary>
    int _firstBackDepth;
    int _itemNumber;
    int _dayNumber;
    /// <summary>
    /// True after a forward play, so the next RotateCard swaps sides and plays in reverse.
    /// </summary>
    bool _isForward;
    /// <summary>
    /// Set once the tween duration passes _maxRotationTime, and cleared when the face is showing.
    /// </summary>
    bool _enoughOfRotation;
    /// <summary>
    /// Set by SetupComponents so today's card keeps its mark hidden while that first flip runs.
    /// </summary>
    bool _isSemicircleRotation;

    const float moveAnimDuration = 0.15f;
    const float _basicRotationTime = 0.01f;
    const float _semicircleRotationTime = 0.25f;
    const float _maxRotationTime = 0.25f;
    const float _slowSpeed = 0.01f;
    const int _cardHeight = 260;
    const int _cardWidth = 165;
    const int _selectedCardHeight = 245;
    const int _selectedCardWidth = 175;

	/// <summary>
	/// Playback multiplier shared by both particle systems; decrementSpeed lowers it in place from
	/// 4.
	/// </summary>
	float _speed = 4f;

    /// <summary>
    /// Needs a first child with a ParticleSystem under _stars; onAnimationComplete runs about 1.5 s
    /// after the slowdown ends.
    /// </summary>
    public void MakePrticles(Action onAnimationComplete) {
        _stars.playbackSpeed = _speed;
        _starChild1Go = _stars.transform.GetChild(0).gameObject;
        _star_child_1 = _starChild1Go.GetComponent<ParticleSystem>();
        _star_child_1.playbackSpeed = _speed;
		StartCoroutine(decrementSpeed(onAnimationComplete));
		_stars.Play();
    }

	IEnumerator decrementSpeed(Action onAnimationComplete) {
		while(_speed >= 1) {
			_star_child_1.playbackSpeed = _speed;
			_stars.playbackSpeed = _speed;
			// Speed falls by 6 per second of frame time, so from 4 it drops below 1 after about
			// (4-1)/6 = 0.5 s; each frame writes the speed to both systems before lowering it.
			_speed -= Time.deltaTime*6;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(1.5f);
		onAnimationComplete();
	}

    public void Initialization(int day, int itemNumber, int firstItemDepth) {
        _firstBackDepth = firstItemDepth;
        _itemNumber = itemNumber;
        _dayNumber = day;

        // Bonus data is looked up by the item's position in the row, not by the current day.
        var data = GameData.GetModel<GameDataModel.EverydayBonusDataModel>().GetData(_itemNumber);

        int sid = 0;
        int amount = 0;

        // With several bonus entries the loop keeps the last one enumerated; with none, sid and
        // amount stay 0.
        foreach(int m_sid in data.Bonus.Keys){
            sid = m_sid;
            amount = data.Bonus[m_sid];
        }

	    // Sprite lookup order: shop sprite by view name, then material sprite by the same name,
	    // then a sprite looked up by the bonus id.
	    if(SpriteManager.instance.GetShopSpriteByName(data.View) != null){
		    sprite.sprite2D = SpriteManager.instance.GetShopSpriteByName(data.View);
	    }else{
		    sprite.sprite2D = SpriteManager.instance.GetMaterialSpriteByName(data.View);
	    }

	    if (sprite.sprite2D == null){
	    	sprite.sprite2D = SpriteManager.instance.GetSprite(sid);
	    }

        titleLabel.text = Lang.GetTitle(sid);
        count.text = "+" + amount;
        background.spriteName = "PaperBacking";
        foreach (var item in glow)
        {
            NGUITools.SetActive(item, false);
        }

        // The card starts with its back showing and with no mark and no day text; SetupComponents
        // fills these in, so it must run after this method.
        NGUITools.SetActive(back, true);
        NGUITools.SetActive(face, false);
        NGUITools.SetActive(mark, false);

        dayLabel.text = string.Empty;

    }

    public void SetupComponents() {
        { //set page number position
            // The inactive style is applied first and is replaced only for today's card.
            dayLabel.bitmapFont = FontInActiveCard;
            dayLabel.spacingX = spacingInActive;
            dayLabel.fontSize = dayLabelSizeInActive;

            // Example with day 3: item 3 gets today's text and the active font, item 4 gets the
            // next-day text, and items 1, 2, 5 and later get a numbered label.
            if (_itemNumber == _dayNumber) {
                dayLabel.text = Lang.localeDictionary["flash:1382952380044"];
                dayLabel.bitmapFont = FontActiveCard;
                dayLabel.spacingX = spacingActive;
                dayLabel.fontSize = dayLabelSizeActive;
                glowBacking.SetActive(true);
            } else if (_itemNumber - 1 == _dayNumber) { //if next day, don't show day number
                dayLabel.text = Lang.localeDictionary["flash:1383041362368"];
            } else {
                dayLabel.text = Locale.Concat("flash:1382952380043", new string[] { _itemNumber.ToString() });
            }
        }

        { //set item marked item
            // Only days already passed get a mark; with day 3 these are items 1 and 2.
            if (_itemNumber < _dayNumber) {
                NGUITools.SetActive(mark, true);
            } else {
                NGUITools.SetActive(mark, false);
            }
        }


        { //set item's position
            // Cards other than today lose their glow and move back to the local origin.
            if (_itemNumber != _dayNumber) {
                foreach (var item in glow) {
                    NGUITools.SetActive(item, false);
                }
                background.gameObject.transform.localPosition = Vector3.zero;
                back.transform.localPosition = Vector3.zero;
            }
        }

        { //start position - for day after today
            if (_itemNumber >= _dayNumber) {
                // The duration is set to the maximum, so the first RotateCard call (0.25 + 0.01 =
                // 0.26) already sets _enoughOfRotation; the face is still hidden, so that call
                // plays forward.
                tweenRotation.duration = _maxRotationTime;
                _isSemicircleRotation = true;
                RotateCard();
            }
        }
    }

    /// <summary>
    /// Each call adds 0.01 s to the tween duration and then takes one of three branches. After a
    /// forward play it swaps back and face, gives today's card the gold backing and plays in
    /// reverse. Once the duration is past the maximum and the face is showing, it resets the
    /// duration to _slowSpeed and clears both flags without playing. Otherwise it plays forward.
    /// </summary>
    public void RotateCard() {
        tweenRotation.duration += _basicRotationTime;
        if (tweenRotation.duration > _maxRotationTime) {
            _enoughOfRotation = true;
            // The mark appears on today's card only on a flip that does not come from the
            // SetupComponents start.
            if (_itemNumber == _dayNumber && !_isSemicircleRotation) {
                NGUITools.SetActive(mark, true);
            }
        }

        if (_isForward) {
            if (_itemNumber == _dayNumber) {
                background.spriteName = "GoldBacking";
                foreach (var item in glow) {
                    item.GetComponent<UISprite>().depth = _firstBackDepth + 1;
                }

            }

            // Toggling instead of setting flips whichever side is active at the half turn.
            NGUITools.SetActive(back, !back.activeSelf);
            NGUITools.SetActive(face, !face.activeSelf);
            tweenRotation.PlayReverse();
            _isForward = false;
        } else if (_enoughOfRotation && face.activeSelf) {
            tweenRotation.duration = _slowSpeed;
            _isSemicircleRotation = false;
            _enoughOfRotation = false;
        } else {
            tweenRotation.PlayForward();
            _isForward = true;
        }
    }

    /// <summary>
    /// Every call adds a new set of tween components to the card; only the height tween is removed
    /// afterwards, by OnEndMoveAnim.
    /// </summary>
    public void ForwardMoveAnim(float positionTo = 9f) {
        background.depth = _firstBackDepth;

        foreach (var item in glow) {
            item.GetComponent<UISprite>().depth = _firstBackDepth - 1;
        }
        back.GetComponentInChildren<UISprite>().depth = _firstBackDepth + 1;

        // The size goes from 165x260 to 175x245 over 0.15 s; the position tweens only set a target
        // y, which defaults to 9.
        _tweenHeight = background.gameObject.AddComponent<TweenHeight>();

        _tweenHeight.from = _cardHeight;
        _tweenHeight.to = _selectedCardHeight;
        _tweenHeight.duration = moveAnimDuration;
        _tweenHeight.method = UITweener.Method.EaseInOut;
        // Finishing the height tween triggers OnEndMoveAnim.
        EventDelegate.Add(_tweenHeight.onFinished, OnEndMoveAnim);

        TweenWidth gameObject = background.gameObject.AddComponent<TweenWidth>();

        gameObject.from = _cardWidth;
        gameObject.to = _selectedCardWidth;
        gameObject.duration = moveAnimDuration;
        gameObject.method = UITweener.Method.EaseInOut;

        TweenPosition tweenBackingPosition = background.gameObject.AddComponent<TweenPosition>();
        tweenBackingPosition.to.y = positionTo;
        tweenBackingPosition.duration = moveAnimDuration;
        tweenBackingPosition.method = UITweener.Method.EaseInOut;

        TweenPosition tweenBackPosition = back.gameObject.AddComponent<TweenPosition>();
        tweenBackPosition.to.y = positionTo;
        tweenBackPosition.duration = moveAnimDuration;
        tweenBackPosition.method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Needs ForwardMoveAnim to have run so that _tweenHeight is set. Each glow's active state is
    /// toggled rather than set, so the result depends on the state it had before.
    /// </summary>
    public void OnEndMoveAnim() {
        foreach (var item in glow) {
            NGUITools.SetActive(item, !item.activeSelf);
        }

        EventDelegate.Remove(_tweenHeight.onFinished, OnEndMoveAnim);
        NGUITools.Destroy(_tweenHeight);
    }
}
