/*
 * Singleton state machine that reaches FBComplete once both the friends step and the me step
 * finish, in either order. SetState(Init) rebuilds the callback dictionary and enters Init. Each
 * completion step then moves Init to that step's own state, or moves the other step's state to
 * FBComplete, and every assignment runs the matching callback. Disabled is the skipped state, set
 * by Init and Reset.
 */
using UnityEngine;

namespace StateMachine
{
    public class FacebookStateMachine : AStateMachine<FacebookState>
    {
        /// <summary>
        /// Built once by the static constructor. The private constructor never runs Init, so
        /// _callbacks stays null until SetState(Init).
        /// </summary>
        private static readonly FacebookStateMachine instance;

        #region Methods

        #region Singleton

        static FacebookStateMachine()
        {
            instance = new FacebookStateMachine();
        }

        private FacebookStateMachine() { }

        #endregion

        public static FacebookStateMachine Instance
        {
            get { return instance; }
        }

        protected override void Init()
        {
            base.Init();
            CurState = FacebookState.Disabled;
        }

        /// <summary>
        ///     switch to FBFriendsComplete and call callback
        /// </summary>
        private void FbFriendsComplete()
        {
            // From any state other than Init or FBMeComplete this changes nothing, so repeating
            // the friends step leaves the state as it is.
            switch (_state)
            {
                case FacebookState.Init:
                    CurState = FacebookState.FBFriendsComplete;
                    break;
                case FacebookState.FBMeComplete:
                    CurState = FacebookState.FBComplete;
                    break;
            }
        }

        /// <summary>
        ///     switch to FbMeComplete and call callback
        /// </summary>
        private void FbMeComplete()
        {
            switch (CurState)
            {
                case FacebookState.Init:
                    CurState = FacebookState.FBMeComplete;
                    break;
                case FacebookState.FBFriendsComplete:
                    CurState = FacebookState.FBComplete;
                    break;
            }
        }

        /// <summary>
        ///     switch to init and call callback
        /// </summary>
        private void InitComplete()
        {
            // Init replaces the dictionary, so callbacks must be registered after this call. It
            // also passes through Disabled, where no callback runs.
            Init();
            CurState = FacebookState.Init;
        }

        #endregion

        #region States

        public override void SetState(FacebookState value)
        {
            switch (value)
            {
                case FacebookState.Init:
                    InitComplete();
                    break;
                case FacebookState.FBFriendsComplete:
                    FbFriendsComplete();
                    break;
                case FacebookState.FBMeComplete:
                    FbMeComplete();
                    break;
            }
        }


        protected override bool CheckDefault()
        {
            return CurState == FacebookState.Disabled;
        }

        public override void Reset()
        {
            base.Reset();
            CurState = FacebookState.Disabled;
        }

        #endregion
    }
}
