/*
 * Base for tutorial acts. Execute stores the parameters, and Init sets up the quest listener, the
 * expiry timer and the cutscene flags. A subclass then calls checkParalelComplete when it starts
 * and checkSequenceComplete when its goal is met; each acts only for its own finish types. A
 * passing check may notify the current scene, then calls Complete at once or after TimerTime.
 * Complete closes windows or ends the tutorial if asked, runs OnComplete once, and the act then
 * destroys itself either at once or on the next act-complete event.
 */
using System;
using UnityEngine;
using System.Collections;

namespace TutorialScripts.NewCutScene
{
    public abstract class BaseAct : MonoBehaviour, IAct
    {
        /// <summary>
        /// Set by Execute. Complete, the checks and the timers all read it, so none of them may run
        /// before Execute.
        /// </summary>
        protected BaseParameters parameters;
        private Action onComplete;
        /// <summary>
        /// Holds the TimerTime delay once it has started. While it is set, further checks return,
        /// so a timed act completes through that timer only once.
        /// </summary>
        private Coroutine currentCoroutine;
        /// <summary>
        /// Rewind timer. It is stopped when the act destroys itself or starts waiting for the next
        /// act.
        /// </summary>
        private Coroutine expireCoroutine;

        public System.Action OnComplete
        {
            get { return onComplete; }
            set { onComplete = value; }
        }

        public virtual void Execute(BaseParameters parameters)
        {
            this.parameters = parameters;
            Init();
        }

        protected void Complete()
        {
            if (parameters.closeWindow)
            {
                WindowManager.instance.StartCoroutine(WindowManager.instance.DelayedClose());
                Debug.Log("закрытие всех окон");
            }

            // Ends the tutorial: switches to the main world state, flips the tutorial flags,
            // notifies listeners and saves the game.
            if (parameters.tutorialComplete)
            {
                WorldManager.instance.worldState = WorldState.MAIN_WORLD;
				UserControllerManager.instance.isTutorial = false;
				UserControllerManager.instance.isTutorialComplete = true;

				if (UserControllerManager.onTutorialComplete != null)
					UserControllerManager.onTutorialComplete();
                
                SaveManager.instance.SaveGame();
            }

            callHandler();
        }

        protected void Init()
        {
            if (parameters != null)
            {
                // QID -1, the default, means no quest wait; any non-negative ID lets that quest's
                // completion run the sequence check.
                if (parameters.QID >= 0)
                {
                    QuestManager.OnQuestComplete += onQuestCompletemplete;
                }

                if (parameters.expireTime > 0)
                {
                    expireCoroutine = StartCoroutine(ExpireActTimer());
                }

                // Every act overwrites these cutscene statics, so each act's values hold until the
                // next act runs Init.
                if (parameters.cloudsEnabled)
                {
                    CutsceneBase.cloudsEnabled = true;
                }
                else
                {
                    CutsceneBase.cloudsEnabled = false;
                }

                if (parameters.increasedHand)
                {
                    CutsceneBase.increasedHand = true;
                }
                else
                {
                    CutsceneBase.increasedHand = false;
                }
               
            }
        }

        IEnumerator ExpireActTimer()
        {
            yield return new WaitForSeconds(parameters.expireTime);
            // Steps the scene by the negated skip count. For example, expireTime 5 with
            // expireSkipNum 2 calls Rewind(-2) five seconds after Init.
            CutsceneController.CurrentScene.Rewind(parameters.expireSkipNum * -1);
        }

        public virtual void onQuestCompletemplete(object sender, QuestEventArgs e)
        {
            // Completions of other quests are ignored, and so is any completion while a delay
            // timer runs; the handler stays subscribed in both cases.
            if (e.QuestID != parameters.QID || currentCoroutine != null)
                return;
            
            QuestManager.OnQuestComplete -= onQuestCompletemplete;
            checkSequenceComplete();
        }

        /// <summary>
        /// Detaches from both static events and stops the expiry timer before the subclass cleanup
        /// and the removal.
        /// </summary>
        public virtual void SelfDestroy()
        {
            QuestManager.OnQuestComplete -= onQuestCompletemplete;
            CutsceneBase.OnActComplete -= SelfDestroy;

            if (expireCoroutine != null)
            {
                StopCoroutine(expireCoroutine);
            }
            OnDestroyEvent();
            Destroy(this);
        }

        public virtual void OnDisable()
        {
            QuestManager.OnQuestComplete -= onQuestCompletemplete;
            CutsceneBase.OnActComplete -= SelfDestroy;
        }

        private void callHandler()
        {
            if (CutsceneController.logsEnabled)
            {
                Debug.Log("//////////////////////////////////////////////////////////////" +parameters.act.ToString() + " Complete");
            }

            // With no OnComplete handler, nothing further happens: the act is neither destroyed
            // nor queued for the next act-complete event.
            if (OnComplete != null)
            {
                OnComplete();

                // A waiting act stays alive, with its expiry timer stopped, until CutsceneBase
                // raises OnActComplete, which calls SelfDestroy.
                if (parameters.waitForNextActComplete)
                {
                    if (expireCoroutine != null)
                    {
                        StopCoroutine(expireCoroutine);
                        expireCoroutine = null;
                    }
                    CutsceneBase.OnActComplete += SelfDestroy;
                }
                else
                {
                    SelfDestroy();
                }
            }
            OnComplete = null;
        }

        protected void checkParalelComplete()
        {
            // Only Paralel and ParalelTimer acts finish here; sequence types return and wait for
            // checkSequenceComplete.
            if (parameters.FinishType != FinishTypes.Paralel &&
                parameters.FinishType != FinishTypes.ParalelTimer)
                return;

            if (currentCoroutine != null)
                return;

            // Acts that wait for the next act do not report completion to the scene here.
            if (CutsceneController.CurrentScene != null && !parameters.waitForNextActComplete)
            {
                CutsceneController.CurrentScene.OnActCompleteHandler();
            }

            // TimerTime 0 completes now, while TimerTime 2 completes two seconds later through
            // delayedParalel.
            if (parameters.TimerTime > 0)
            {
                currentCoroutine = StartCoroutine(delayedParalel());
            }
            else
            {
                Complete();
            }
        }

        protected void checkSequenceComplete()
        {
            // Mirrors checkParalelComplete for Sequence and SequenceTimer acts, and is reached
            // once the subclass's goal or the quest is done.
            if (parameters.FinishType != FinishTypes.Sequence &&
                parameters.FinishType != FinishTypes.SequenceTimer)
                return;

            if (currentCoroutine != null)
                return;
                        
            if (CutsceneController.CurrentScene != null && !parameters.waitForNextActComplete)
            {
                CutsceneController.CurrentScene.OnActCompleteHandler();
            }
            if (parameters.TimerTime > 0)
            {
                currentCoroutine = StartCoroutine(delayedSequence());
            }
            else
            {
                Complete();
            }
        }

        private IEnumerator delayedSequence() {
            yield return new WaitForSeconds(parameters.TimerTime);
            Complete();
        }

        private IEnumerator delayedParalel()
        {
            yield return new WaitForSeconds(parameters.TimerTime);
            Complete();
        }

        public abstract void OnDestroyEvent();
    }

    /// <summary>
    /// Serialized act settings. A negative QID or expireTime, a zero TimerTime and false flags each
    /// turn the matching feature off.
    /// </summary>
    [Serializable]
    public class BaseParameters
    {
        [SerializeField]
        public int order = -1;
        [SerializeField]
        public int SID = 0;
        [SerializeField]
        public int ID = 0;
        [SerializeField]
        public int QID = -1;
        [SerializeField]
        public float DelayStartTime = 0;
        [SerializeField]
        public float TimerTime = 0;
        [SerializeField]
        public int expireTime = -1;
        [SerializeField]
        public int expireSkipNum = -1;
        [SerializeField]
        public string Name = string.Empty;
        [SerializeField]
        public FinishTypes FinishType = FinishTypes.Sequence;
        [SerializeField]
        public Acts act = Acts.NONE;
        [SerializeField]
        public bool closeWindow = false;
        [SerializeField]
        public bool tutorialComplete = false;
        [SerializeField]
        public bool cloudsEnabled = false;
        [SerializeField]
        public bool increasedHand = false;
        [SerializeField]
        public bool waitForNextActComplete = false;

        /// <summary>
        /// Not serialized, so the target object must be assigned at runtime before Execute.
        /// </summary>
        [NonSerialized]
        public GameObject Target = null;

        public void OnEnable()
        {
        }
    }
}
