/*
 * A serializable record of one cut scene: an ID plus one typed list for each kind of tutorial
 * action, each action deriving from BaseParameters. The public typed lists are the serialized
 * data. The parameters property merges them into one list ordered by each action's order value and
 * caches it in a private field. That field isn't serialized, so a loaded asset rebuilds it on
 * first read. The parser assigns this property directly, and a non-empty assigned list is then
 * returned as is, without merging the typed lists.
 */
using System;
using System.Collections.Generic;
using TutorialScripts.NewCutScene;
using TutorialScripts.NewCutScene.Click;
using TutorialScripts.NewCutScene.Destroy;
using TutorialScripts.NewCutScene.Focus;
using TutorialScripts.NewCutScene.Follow;
using TutorialScripts.NewCutScene.Hand;
using TutorialScripts.NewCutScene.HighLight;
using TutorialScripts.NewCutScene.Instantiate;
using TutorialScripts.NewCutScene.MarkUI;
using TutorialScripts.NewCutScene.Move;
using TutorialScripts.NewCutScene.Particle;
using TutorialScripts.NewCutScene.ChangeInterfaceState;
using TutorialScripts.NewCutScene.BlockInterface;
using TutorialScripts.NewCutScene.Say;
using TutorialScripts.NewCutScene.Tween;
using TutorialScripts.NewCutScene.UIHighlight;
using TutorialScripts.NewCutScene.UnblockInterface;
using TutorialScripts.NewCutScene.Unfollow;
using System.Linq;
using BaseParameters = TutorialScripts.NewCutScene.BaseParameters;
using TutorialScripts.NewCutScene.GetMaterials;
using TutorialScripts.NewCutScene.BlockTarget;
using TutorialScripts.NewCutScene.UnblockTarget;
using TutorialScripts.NewCutScene.UseAnimation;
using TutorialScripts.NewCutScene.WalkTo;
using TutorialScripts.NewCutScene.UnFade;
using TutorialScripts.NewCutScene.Fade;
using TutorialScripts.NewCutScene.SceneClick;
using TutorialScripts.NewCutScene.Mark;

namespace GameDataModel
{
    [Serializable]
    public class CutScenesData
    {
        #region Fieds
        /// <summary>
        /// The key under which the parser stores this cut scene in CutScenesDataCollection.
        /// </summary>
        public int ID;

        /// <summary>
        /// Each list below holds the actions of one kind. The lists start empty rather than null,
        /// which the parameters getter relies on when it casts them all.
        /// </summary>
        public List<MarkUIParameters> markUIParameters = new List<MarkUIParameters>();

        public List<UnfollowParameters> unfollowParameters = new List<UnfollowParameters>();

        public List<FadeParameteres> fadeParameteres = new List<FadeParameteres>();

        public List<UnFadeParameteres> unFadeParameteres = new List<UnFadeParameteres>();

        public List<HandParameters> handParameters = new List<HandParameters>();

        public List<DragParameters> dragParameters = new List<DragParameters>();

        public List<UnblockInterfaceParameters> unblockInterfaceParameters = new List<UnblockInterfaceParameters>();

        public List<SayParameters> sayParameters = new List<SayParameters>();

        public List<MoveParameters> moveParameters = new List<MoveParameters>();

        public List<InstantiateParameters> instantiateParameters = new List<InstantiateParameters>();

        public List<FollowParameters> followParameters = new List<FollowParameters>();

        public List<FocusParameters> focusParameters = new List<FocusParameters>();

        public List<DestroyParameters> destroyParameters = new List<DestroyParameters>();

        public List<ClickParameters> clickParameters = new List<ClickParameters>();

        public List<SceneClickParameters> sceneClickParameters = new List<SceneClickParameters>();

        public List<ChangeInterfaceStateParameters> changeInterfaceStateParameters = new List<ChangeInterfaceStateParameters>();

        public List<BlockInterfaceParameters> blockInterfaceParameters = new List<BlockInterfaceParameters>();

        public List<UIHighlightParameters> uiHighlightParameters = new List<UIHighlightParameters>();

        public List<TweenParameters> tweenParameters = new List<TweenParameters>();

        public List<MarkParameters> markParameters = new List<MarkParameters>();

        public List<WalkParameteres> walkParameteres = new List<WalkParameteres>();

        public List<HighlightParameters> highlightParameters = new List<HighlightParameters>();

        public List<UseAnimationParameters> useAnimationParameters = new List<UseAnimationParameters>();

        public List<GetMaterialsParameters> getMaterialsParameters = new List<GetMaterialsParameters>();

        public List<ParticleParameters> particleParameters = new List<ParticleParameters>();

        public List<BlockTargetParameters> blockTargetParameters = new List<BlockTargetParameters>();

        public List<UnblockTargetParameters> unblockTargetParameters = new List<UnblockTargetParameters>();

        /// <summary>
        /// Cache of the merged, ordered actions. It is private and has no SerializeField, so it
        /// starts empty after a load.
        /// </summary>
        private List<BaseParameters> _parameters = new List<BaseParameters>();

        /// <summary>
        /// Once filled, every read returns the same list instance, so a caller that modifies it
        /// changes the cache for everyone.
        /// </summary>
        public List<BaseParameters> parameters
        {
            get
            {
                // Rebuilds only while the cache is empty, so edits to the typed lists after the
                // first non-empty read are not reflected. If every typed list is empty, the merge
                // reruns on each read and yields an empty list.
                if (_parameters.Count == 0)
                {
                    // Appends all 27 typed lists in a fixed order, from markUI first to
                    // unblockTarget last. Cast only changes the static type, and this order
                    // decides ties in the sort below.
                    _parameters.AddRange(markUIParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(unfollowParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(fadeParameteres.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(unFadeParameteres.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(handParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(dragParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(unblockInterfaceParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(sayParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(moveParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(instantiateParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(followParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(focusParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(destroyParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(clickParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(sceneClickParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(changeInterfaceStateParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(blockInterfaceParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(uiHighlightParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(tweenParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(markParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(walkParameteres.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(highlightParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(useAnimationParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(getMaterialsParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(particleParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(blockTargetParameters.Cast<BaseParameters>().ToList());
                    _parameters.AddRange(unblockTargetParameters.Cast<BaseParameters>().ToList());


                    // OrderBy is stable, so actions with equal order keep their append order. For
                    // example, a Say with order 3 precedes a Move with order 3 because the say
                    // list is appended first, and within one list the original element order
                    // holds.
                    _parameters = _parameters.OrderBy(p => p.order).ToList();
                }
                return _parameters;
            }
            // Replaces the cache outright. A non-empty list is returned unchanged by later reads,
            // an empty one makes the getter merge the typed lists again, and null makes the getter
            // throw on Count.
            set { _parameters = value; }

        }
        #endregion
    }
}
