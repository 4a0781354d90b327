/*
 * One cell of a materials container. Initialize shows a material's icon and localized name in the
 * active state, and SetInactiveState switches the cell to its empty look. ChooseItem marks the
 * cell and raises OnSlotSelected with the stored slot id, hut order, material sid and craft time,
 * which the observer relays as SlotFilled. A looping scale tween on the glow marks a highlighted
 * cell.
 */
using System;
using GameDataModel;
using UnityEngine;

public class BearWindowMaterialGridItem : MonoBehaviour
{
    #region Public
    
    public int MaterialSid { get; private set; }

    public event Action<int, int, int, int> OnSlotSelected; 
    #endregion

    #region Private

    [SerializeField]
    private GameObject glow;
    
    [Header("Slot data")] 
    [SerializeField] 
    private UILabel name;
    
    [SerializeField]
    private UI2DSprite ico;

    [SerializeField] 
    private GameObject mark;
    
    [Header("Slot States")]
    [SerializeField]
    private GameObject activeState;

    [SerializeField]
    private GameObject inactiveState;

    private BearWindowMaterialData _data;
    
    #endregion

    #region Public

    public void Initialize(BearWindowMaterialData data)
    {
        _data = data;
        MaterialSid = data.MaterialSid;
        // Clears any mark left by an earlier choice, since the same cell is refilled by each
        // Initialize.
        NGUITools.SetActive(mark, false);
        ChangeState(true);

        ico.sprite2D = SpriteManager.instance.GetSprite(data.MaterialSid);
        name.text = Lang.localeDictionary[GameData.GetModel<StorageDataModel>().GetTitle(data.MaterialSid)];
    }

    public void SetInactiveState()
    {
        ChangeState(false);
    }
    
    public void ChooseItem()
    {
        NGUITools.SetActive(mark, true);
        // The mark shows even before Initialize, but the event needs _data for its arguments.
        if (_data != null)
        {
            OnSlotSelected?.Invoke(_data.SlotId, _data.ItemOrderInHut, _data.MaterialSid, _data.CraftTimePerItem);
        }
    }
    
    public bool IsGlowEnable
    {
        set
        {
            // Turning the glow on adds a TweenScale only if none exists, then sets it to loop from
            // scale 1 to 1.3 over 0.5 seconds; turning it off destroys the tween.
            TweenScale tweenScale = glow.GetComponent<TweenScale>();
							
            if (value)
            {
                if (tweenScale == null)
                {
                    tweenScale = glow.AddComponent<TweenScale>();
                }
				
                tweenScale.style = UITweener.Style.Loop;
                tweenScale.from = new Vector3(1,1,1);
                tweenScale.to = new Vector3(1.3f, 1.3f, 1.3f);
                tweenScale.duration = 0.5f;
            }
            else if (tweenScale != null)
            {
                Destroy(tweenScale);
            }

            NGUITools.SetActive(glow, value);
        }
    }

    #endregion

    #region Unity

    public void OnDisable()
    {
        // Stops the glow tween so a disabled cell is not still highlighted when it is shown again.
        IsGlowEnable = false;
    }
    
    #endregion

    private void ChangeState(bool isActive)
    {
        NGUITools.SetActive(activeState, isActive);
        NGUITools.SetActive(inactiveState, !isActive);
    }
}
