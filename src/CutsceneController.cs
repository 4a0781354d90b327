/*
 * Runs a tutorial cutscene as a sequence of steps: SetqID loads one cutscene's step parameters
 * into a static list, and the controller component walks that list by index. For each step,
 * CutSceneActCreator finds a target object and attaches the matching act component, retrying for
 * up to three seconds when the target is missing. The controller subscribes StartNext to the act's
 * OnComplete and executes the act. StartNext waits a frame plus the next step's start delay,
 * advances the index and repeats; running past the end clears the list and ends the cutscene. The
 * static list and CurrentScene are shared with acts, which lets DragAct step the sequence back
 * through Rewind.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TutorialScripts.NewCutScene;
using TutorialScripts.NewCutScene.Click;
using TutorialScripts.NewCutScene.Follow;
using TutorialScripts.NewCutScene.Focus;
using TutorialScripts.NewCutScene.SceneClick;
using TutorialScripts.NewCutScene.ChangeInterfaceState;
using TutorialScripts.NewCutScene.HighLight;
using TutorialScripts.NewCutScene.Instantiate;
using TutorialScripts.NewCutScene.Mark;
using TutorialScripts.NewCutScene.Say;
using TutorialScripts.NewCutScene.Tween;
using TutorialScripts.NewCutScene.UIHighlight;
using TutorialScripts.NewCutScene.WalkTo;
using TutorialScripts.NewCutScene.Destroy;
using TutorialScripts.NewCutScene.MarkUI;
using TutorialScripts.NewCutScene.UseAnimation;
using TutorialScripts.NewCutScene.GetMaterials;
using TutorialScripts.NewCutScene.BlockTarget;
using TutorialScripts.NewCutScene.UnblockTarget;
using TutorialScripts.NewCutScene.Fade;
using TutorialScripts.NewCutScene.UnFade;
using TutorialScripts.NewCutScene.BlockInterface;
using TutorialScripts.NewCutScene.UnblockInterface;

/// <summary>
/// Maps a step's act kind to a new act component, and stores the chosen host in parameters.Target
/// as a side effect that the act reads later.
/// </summary>
internal static class CutSceneActCreator
{
    /// <summary>
    /// Returns null when the target lookup finds nothing or when the act kind has no case; the
    /// controller treats null as "retry later". Acts that need no scene object get a fresh empty
    /// GameObject as their Target, so those cases do not depend on a scene lookup.
    /// </summary>
    public static IAct CreateAct(BaseParameters parameters)
    {
        IAct retval = null;
        switch (parameters.act)
        {            case Acts.MarkAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<TutorialScripts.NewCutScene.Mark.MarkAct>();
                break;
            case Acts.Highlight:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<HighlightAct>();
                break;
            case Acts.Tween:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<TweenAct>();
                break;
            case Acts.WalkTo:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<WalkAct>();
                break;
            case Acts.FocusAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<FocusAct>();
                break;
            case Acts.SayAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<SayAct>();
                break;
            case Acts.ChangeInterfaceStateAct:
                parameters.Target = new GameObject();
                retval = parameters.Target.AddComponent<ChangeInterfaceStateAct>();
                break;
            case Acts.FollowAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<FollowAct>();
                break;
            case Acts.UnFollowAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<TutorialScripts.NewCutScene.Unfollow.UnfollowAct>();
                break;
            case Acts.BlockInterfaceAct:
                parameters.Target = new GameObject();
                retval = parameters.Target.AddComponent<BlockInterfaceAct>();
                break;
            case Acts.UnblockInterfaceAct:
                parameters.Target = new GameObject();
                retval = parameters.Target.AddComponent<UnblockInterfaceAct>();
                break;
            case Acts.UIHighlightAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<UIHighlightAct>();
                break;
            case Acts.ClickAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                // The target is still looked up and must exist, but the click act itself lives on
                // a new empty GameObject rather than on the found target.
                retval = new GameObject().AddComponent<ClickAct>();
                break;
            case Acts.SceneClickAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = new GameObject().AddComponent<SceneClickAct>();
                break;
            case Acts.InstantiateAct:
                parameters.Target = new GameObject();
                retval = parameters.Target.AddComponent<InstantiateAct>();
                break;
            case Acts.DestroyAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<DestroyAct>();
                break;
            case Acts.FadeAct:
                parameters.Target = new GameObject();
                retval = parameters.Target.AddComponent<TutorialScripts.NewCutScene.WalkTo.FadeAct>();
                break;
            case Acts.UnFadeAct:
                parameters.Target = new GameObject();
                retval = parameters.Target.AddComponent<UnFadeAct>();
                break;
            case Acts.MoveAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<TutorialScripts.NewCutScene.Mark.MoveAct>();
                break;
            case Acts.HandAct:
                parameters.Target = new GameObject();
                retval = parameters.Target.AddComponent<TutorialScripts.NewCutScene.Hand.HandAct>();
                break;
            case Acts.MarkUIAct:
				// With no Name, the mark goes on the main panel from getMainPanelTarget instead of
				// a named lookup.
				if (string.IsNullOrEmpty(parameters.Name))
				{
					parameters.Target = TutorialTargetManager.getMainPanelTarget();
				}
				else
				{
					parameters.Target = TutorialTargetManager.getTarget(parameters);
				}
				if (parameters.Target == null)
				{
					break;
				}
				retval = parameters.Target.AddComponent<MarkUIAct>();
                break;
            case Acts.DragAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<DragAct>();
                break;
            case Acts.UseAnimationAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<UseAnimationAct>();
                break;
            case Acts.GetMaterialsAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<GetMaterialsAct>();
                break;
            case Acts.ParticleAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<TutorialScripts.NewCutScene.Particle.ParticleAct>();
                break;
            case Acts.BlockTargetAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<BlockTargetAct>();
                break;
            case Acts.UnblockTargetAct:
                parameters.Target = TutorialTargetManager.getTarget(parameters);
                if (parameters.Target == null)
                {
                    break;
                }
                retval = parameters.Target.AddComponent<UnblockTargetAct>();
                break;
        }

        return retval;
    }
}



public class CutsceneController : CutsceneBase
{
    /// <summary>
    /// Retry interval and limit for the target lookup in StartAction_Coro: 0.25 s steps, up to 3 s.
    /// </summary>
    const float stepWaitTargetTime = 0.25f;
    const float maxWaitTargetTime = 3.0f;
    /// <summary>
    /// Static, so it is shared by every controller instance and outlives any one of them; SetqID
    /// fills it, and the end paths and OnDestroy clear it.
    /// </summary>
    private static List<BaseParameters> parametersList = new List<BaseParameters>();
    public static Vector3 CamTutorialStartPosition = new Vector3(-15.41558f, 2.903542f, -5);

    /// <summary>
    /// Gates all debug logging in this class except the "Current Action &gt; Actions Count!"
    /// message.
    /// </summary>
    public static bool logsEnabled = true;

    /// <summary>
    /// Index into parametersList of the running step; only StartNextDelayed increments it, and
    /// Rewind can move it back.
    /// </summary>
    private int currentAction;
    /// <summary>
    /// StartNext is subscribed to this act's OnComplete and must be unsubscribed before the act is
    /// replaced, or the stale act could advance the sequence a second time.
    /// </summary>
    private IAct currentAct;
    /// <summary>
    /// Set by StartCutScene and cleared by EndCutscene, so DragAct only rewinds while a cutscene is
    /// running.
    /// </summary>
    private static CutsceneController currentScene;

    public static CutsceneController CurrentScene
    {
        get { return currentScene; }
    }

    public CutsceneController()
    {
    }


    /// <summary>
    /// Loads the cutscene with this ID into the inherited cutScene and copies its steps into the
    /// static list; when the ID is unknown it returns false and leaves both unchanged.
    /// </summary>
    public static bool SetqID(int qID)
    {
        if(GameData.GetModel<GameDataModel.CutSceneDataModel>().Contains(qID))
        {
            cutScene = GameData.GetModel<GameDataModel.CutSceneDataModel>().GetCutScene(qID);
            parametersList = cutScene.parameters.ToList();
            return true;
        } else
        {
            return false;
        }
    }

    /// <summary>
    /// Creates a host GameObject and attaches a controller to it only when the ID is known; the
    /// result reports whether that happened.
    /// </summary>
    public static bool CreateAndStartCutscene(int qid)
    {
        var cutsceneObject = new GameObject();
        if(SetqID(qid))
        {
            var controller = cutsceneObject.AddComponent<CutsceneController>();
            return true;
        } else
        {
            return false;
        }
    }

	/// <summary>
	/// Space toggles fast-forward. At timeScale 10, every WaitForSeconds in the acts runs ten times
	/// faster: a 2.5 s fade finishes in 0.25 s of real time. OnDestroy sets timeScale back to 1.
	/// </summary>
	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			if (logsEnabled)
			{
				Debug.Log("пропустили сцену");
				Debug.Log(parametersList.Count);
			}

			if (Time.timeScale == 10)
			{
				Time.timeScale = 1;
			}
			else
			{
				Time.timeScale = 10;
			}
		}
	}

    /// <summary>
    /// Resets the index to 0. It ends at once when there is no cutscene or no steps; otherwise it
    /// begins the first step.
    /// </summary>
    public override void StartCutScene()
    {
        currentScene = this;
        currentAction = 0;
        if (cutScene == null || parametersList.Count == 0)
        {
	        if (logsEnabled)
	        {
		        Debug.Log("сцена " + (cutScene == null ? "null" : cutScene.ID.ToString()) + " действия закончились на старте катсцены");
		        Debug.Log(parametersList.Count);
	        }

            parametersList.Clear();
            EndCutscene();
        }
        else
        {
            StartAction();
        }
    }

    void StartAction()
    {
        StartCoroutine(StartAction_Coro());
    }

    /// <summary>
    /// Runs one step in order: end when the index is past the list, skip a step whose quest is
    /// already done, otherwise build the act (waiting for its target), hook its completion and
    /// execute it.
    /// </summary>
    IEnumerator StartAction_Coro()
    {
        if (currentAction >= parametersList.Count)
        {
		    if (logsEnabled)
		    {
                Debug.Log("сцена " + cutScene.ID + " действия закончились на старте действия");
            }

            if (currentAct != null)
            {
                currentAct.OnComplete -= StartNext;
            }
            parametersList.Clear();
            EndCutscene();
            yield break;
        }
        else
        {
            // Detach the previous act before currentAct is replaced, so its later OnComplete
            // cannot call StartNext again.
            if (currentAct != null)
            {
                currentAct.OnComplete -= StartNext;
            }

			// Steps tied to an already completed quest (QID >= 0) trigger an advance here, and the
			// current step is not built or executed.
			if (parametersList[currentAction].QID >= 0 && QuestManager.instance.IsComplete(parametersList[currentAction].QID))
			{
				StartNext();
				yield break;
			}

            var waitForSeconds = new WaitForSeconds(stepWaitTargetTime);
            float waitTime = 0f;
            currentAct = CutSceneActCreator.CreateAct(parametersList[currentAction]);
            // Retries every 0.25 s. waitTime reaches 3.0 after 12 waits, so a step gets at most 13
            // build attempts before it is given up.
            while (currentAct == null)
            {
                yield return waitForSeconds;
                waitTime += stepWaitTargetTime;
                // Re-checks the index after each wait, because Rewind can change currentAction
                // while this coroutine is waiting.
                if (currentAction >= parametersList.Count)
                {
                    Debug.Log("Current Action > Actions Count!");
                    break;
                }
                currentAct = CutSceneActCreator.CreateAct(parametersList[currentAction]);
                if (waitTime >= maxWaitTargetTime)
                {
                    break;
                }
            }

            // A step whose target never appeared is skipped by advancing as if it had completed.
            if (currentAct == null)
            {
	            if (logsEnabled)
	            {
		            Debug.Log("null act");
	            }

                StartNext();
                yield break;
            }

	        if (logsEnabled)
	        {
		        Debug.Log(currentAction + "  " + parametersList[currentAction].act);
	        }

            // Subscribe before executing, since acts such as DestroyAct and FollowAct run their
            // completion check synchronously inside Execute.
            currentAct.OnComplete += StartNext;
            ExecuteCurrentAct();
        }
    }

    void ExecuteCurrentAct()
    {
        currentAct.Execute(parametersList[currentAction]);
    }

    /// <summary>
    /// Clears CurrentScene before the base teardown, so acts stop treating this cutscene as active.
    /// </summary>
    public override void EndCutscene()
    {
        currentScene = null;
        base.EndCutscene();
    }

    void StartNext()
    {
        StartCoroutine(StartNextDelayed());
    }

    /// <summary>
    /// Advances to the next step after the current frame ends and after the next step's
    /// DelayStartTime has passed.
    /// </summary>
    IEnumerator StartNextDelayed()
    {
        yield return new WaitForEndOfFrame();
        if (currentAction >= parametersList.Count)
        {
	        if (logsEnabled)
	        {
                Debug.Log("сцена " + cutScene.ID + " действия закончились при запуске следующего");
            }

            parametersList.Clear();
            OnActCompleteHandler();
            EndCutscene();
            yield return null;
        }
        else
        {
            // The clamp keeps the lookup in range on the last step. With 4 steps and currentAction
            // 3 it reads index 3, the last step's own delay; the increment below then moves to 4,
            // which StartAction_Coro treats as the end.
            var actionIndex = Mathf.Clamp(currentAction + 1, 0, parametersList.Count - 1);
            var delayTime = parametersList[actionIndex].DelayStartTime;
            if (delayTime > 0)
            {
                yield return new WaitForSeconds(delayTime);
            }
	        if (logsEnabled)
	        {
		        if (currentAction > parametersList.Count - 1)
		        {
                    Debug.Log("////////////////////////////////////" + currentAction + " action incremented");
                }
		        else
		        {
                    Debug.Log("////////////////////////////////////" + parametersList[currentAction].act + " incremented");
                }

            }

            currentAction++;
            StartAction();
        }
    }

    /// <summary>
    /// Moves back actsNum - 1 steps and restarts there. With currentAction 7 and actsNum 3 it
    /// restarts at step 5; actsNum 1 reruns the current step. If the current step does not wait for
    /// the next act, OnActCompleteHandler runs first.
    /// </summary>
    public void Rewind(int actsNum = 1)
    {
        if (!parametersList[currentAction].waitForNextActComplete)
        {
            OnActCompleteHandler();
        }

        // Unsubscribe so the abandoned act cannot advance the sequence after the restart.
        currentAct.OnComplete -= StartNext;
        actsNum--;
        currentAction -= actsNum;

        ResetActCompleteHandler();
        StartAction();
    }

    /// <summary>
    /// Undoes cutscene-wide state when the host is destroyed: detaches the act, clears the shared
    /// step list, leaves teach mode, resets the scene ID and cancels any fast-forward.
    /// </summary>
    private void OnDestroy()
    {
        if (currentAct != null)
        {
            currentAct.OnComplete -= StartNext;
        }

        parametersList.Clear();

        if (WorldManager.instance != null) {
            WorldManager.instance.teachPhase = TeachPhase.NOT_TEACH;
        }
        currentSceneId = 0;
        Time.timeScale = 1;
    }


}
