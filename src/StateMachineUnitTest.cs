/*
 * Drives both singleton state machines from a MonoBehaviour and logs each step. Start runs only
 * the translate sequence; InitFB and Inverted walk the Facebook machine through both completion
 * orders.
 */
using StateMachine;
using UnityEngine;

public class StateMachineUnitTest : MonoBehaviour
{
    public StateMachineUnitTest()
    {
    }

    void Start()
    {
        StartTranslateState();
    }

    private void InitFB()
    {
        Debug.Log("Init");
        FacebookStateMachine.Instance.SetState(FacebookState.Init);
        Debug.Log("InitCallbackForState");
        // Registered after SetState(Init), because that call replaces the callback dictionary.
        FacebookStateMachine.Instance.InitCallbackForState(FacebookState.FBComplete, FBComplete);
        Debug.Log("FBFriendsComplete");
        FacebookStateMachine.Instance.SetState(FacebookState.FBFriendsComplete);
        Debug.Log("FBMeComplete");
        // Second completion step: FBFriendsComplete followed by FBMeComplete gives FBComplete, so
        // FBComplete is logged here.
        FacebookStateMachine.Instance.SetState(FacebookState.FBMeComplete);
        Debug.Log("Reset");
        FacebookStateMachine.Instance.Reset();
        // Reset leaves the machine Disabled with no callbacks, so Inverted starts again from
        // SetState(Init).
        Inverted();
    }

    private void Inverted()
    {
        Debug.Log("Init");
        FacebookStateMachine.Instance.SetState(FacebookState.Init);
        Debug.Log("InitCallbackForState");
        FacebookStateMachine.Instance.InitCallbackForState(FacebookState.FBComplete, FBComplete);
        Debug.Log("FBMeComplete");
        FacebookStateMachine.Instance.SetState(FacebookState.FBMeComplete);
        Debug.Log("FBFriendsComplete");
        // The reversed order also reaches FBComplete and fires the callback again.
        FacebookStateMachine.Instance.SetState(FacebookState.FBFriendsComplete);
    }

    private void FBComplete()
    {
        Debug.Log("FBComplete");
    }
    
    
    private void StartTranslateState()
    {
        // Logs the value held before any SetState, which is the enum's default value, since
        // construction never calls Init.
        Debug.Log("TranslateStateDefault:" + TranslateObjectMachine.Instance.CurState);
        TranslateObjectMachine.Instance.SetState(TranslateState.Default);
        Debug.Log("TranslateStateTranslate:" + TranslateObjectMachine.Instance.CurState);
        TranslateObjectMachine.Instance.SetState(TranslateState.Translate);
        Debug.Log("TranslateStateDefault:" + TranslateObjectMachine.Instance.CurState);
        TranslateObjectMachine.Instance.SetState(TranslateState.Default);
        Debug.Log("TranslateState:" + TranslateObjectMachine.Instance.CurState);
    }
}
