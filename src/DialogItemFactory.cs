/*
 * Creates dialog bubbles under this object. It alternates between the left and right prefabs on
 * each call and starts every bubble at y −800, below the view, so its first tween moves it in from
 * below. The alternation restarts with left whenever the object is enabled.
 */
using UnityEngine;

public class DialogItemFactory : MonoBehaviour 
{
    [SerializeField]
    private GameObject central = default;
    [SerializeField]
    private GameObject left = default;
    [SerializeField]
    private GameObject right = default;

    private bool _isLeft = default;
    
    private void OnEnable()
    {
        // Resetting here makes the first bubble after each enable come from the left prefab.
        _isLeft = true;
    }

    public DialogItemComponent GetDialogItemComponent()
    {
        GameObject dialogItem = null;
        
        if (_isLeft)
        {
            dialogItem = NGUITools.AddChild(gameObject, left);
        }
        else
        {
            dialogItem = NGUITools.AddChild(gameObject, right);
        }
        
        dialogItem.transform.localPosition = new Vector3(0f, -800f, 0f);
        _isLeft = !_isLeft;
        
        // The prefab must carry a DialogItemComponent, or callers receive null.
        return dialogItem.GetComponent<DialogItemComponent>();
    }
    
}
