/*
 * Sets the Animator integer parameter State from friend resources: 1 (Active) when they contain
 * the sid held in MINT_CANDY, otherwise 0 (Idle). Awake works out the state once and subscribes to
 * the manager's refresh event, so the state is worked out again after each server refresh.
 * OnDestroy removes that subscription. SetState writes to the Animator only when the state
 * changes.
 */
using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

class PinataAnim : MonoBehaviour {

    private Animator anim;
    private PinataUIState state;

    const int MINT_CANDY = 351;

    void Awake()
    {
        anim = GetComponent<Animator>();
        // Since state starts as Idle, an Idle result on the first check writes nothing and the
        // Animator keeps its own default.
        state = PinataUIState.Idle;
        CheckAndSetState();
        ResourcesFromFriendsManager.instance.OnRefreshFromServer += CheckAndSetState;
    }

    void OnDestroy()
    {
        if (ResourcesFromFriendsManager.instance != null)
        {
            ResourcesFromFriendsManager.instance.OnRefreshFromServer -= CheckAndSetState;
        }
    }
    
    private void CheckAndSetState()
    {
        if (CheckResourceFromFriend(MINT_CANDY))
        {
            SetState(PinataUIState.Active);
        }
        else
        {
            SetState(PinataUIState.Idle);
        }
    }

    private bool CheckResourceFromFriend(int sid)
    {
        if(ResourcesFromFriendsManager.instance.IsResourcesAvalible())
        {
            var allResourceFromFriend = ResourcesFromFriendsManager.instance.GetAllResources();
            if (allResourceFromFriend == null) return false;
            
            // Only the key is compared, so an entry with count 0 still counts as present.
            foreach (KeyValuePair<int, int> resource in allResourceFromFriend)
            {
                if (resource.Key == sid)
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    public void SetState(PinataUIState state)
    {
        if (this.state != state)
        {
            switch(state)
            {
                case PinataUIState.Active:
                    anim.SetInteger("State", 1);
                    break;
                default:
                    anim.SetInteger("State", 0);
                    break;
            }
            this.state = state;
        }
    }
}
