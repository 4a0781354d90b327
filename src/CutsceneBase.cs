/*
 * Abstract base for cutscenes. Enabling one sets the teaching phase and, after the frame ends,
 * toggles the camera's tutorial raycast, calls StartCutScene and subscribes to the static end
 * event. EndCutscene raises that event, whose handler completes the quest of the static cutScene,
 * then restores the normal phase and time scale and removes the component.
 */
using UnityEngine;
using System.Collections;
using System;
using GameDataModel;
using TutorialScripts;


public abstract class CutsceneBase : MonoBehaviour
{
    public int currentSceneId = 0;
    protected static GameDataModel.CutScenesData cutScene;
    public Camera mainCamera;
    public static Vector3 camStartPosition = new Vector3(10, 6.3f, -7);
    
    public static event Action OnCutsceneEnd;
    public static event Action OnActComplete;

    public static bool cloudsEnabled = false;
    public static bool increasedHand = false;

    private void OnEnable()
    {
        mainCamera = Camera.main;
        WorldManager.instance.teachPhase = TeachPhase.TEACH;

        StartCoroutine(InitCutscene());
    }

    System.Collections.IEnumerator InitCutscene()
    {

        yield return new WaitForEndOfFrame();
        var cameraControl = Camera.main.GetComponent<CameraControl>();
        cameraControl.TutorialRaycastOn(true);
        cameraControl.TutorialRaycastOn(false);

        StartCutScene();
        // The subscription comes after StartCutScene returns, so an end raised during that call
        // does not complete the quest.
        OnCutsceneEnd += CutSceneEnd;

    }
    
    public abstract void StartCutScene();

    public virtual void EndCutscene()
    {
        
        if (OnCutsceneEnd != null)
        {
            OnCutsceneEnd.Invoke();
        }
            

        WorldManager.instance.teachPhase = TeachPhase.NOT_TEACH;
        currentSceneId = 0;
        Time.timeScale = 1;
        Destroy(this);
    }

    public void OnActCompleteHandler()
    {
        if (OnActComplete != null)
        {
            OnActComplete.Invoke();
        }
    }

    protected void ResetActCompleteHandler()
    {
        // Drops every subscriber at once, since the event is static and shared by all instances.
        OnActComplete = null;
    }

    private void CutSceneEnd()
    {
        OnCutsceneEnd -= CutSceneEnd;

        QuestManager.instance.CompleteQuest(cutScene.ID);
    }

}
