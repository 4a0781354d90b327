/*
 * Singleton state machine for moving an object. Default rebuilds the callback dictionary and
 * enters Default, Translate and FromShop assign their states directly, and Disabled clears the
 * callbacks through Reset. Assigning Translate or FromShop dispatches over _callbacks, so Default
 * must have run since the last Reset.
 */
using UnityEngine;

namespace StateMachine
{
    public class TranslateObjectMachine : AStateMachine<TranslateState>
    {
        private static readonly TranslateObjectMachine instance;

        static TranslateObjectMachine()
        {
            instance = new TranslateObjectMachine();
        }

        private TranslateObjectMachine()
        {
        }

        public static TranslateObjectMachine Instance { get { return instance; } }

        protected override void Init()
        {
            base.Init();
            CurState = TranslateState.Disabled;
        }

        private void FromShop()
        {
            CurState = TranslateState.FromShop;
        }

        private void Translate()
        {
            CurState = TranslateState.Translate;
        }

        private void Default()
        {
            // Re-creating the dictionary drops callbacks registered earlier, so register them
            // after SetState(Default).
            Init();
            CurState = TranslateState.Default;
        }

        public override void SetState(TranslateState value)
        {
            switch (value)
            {
                case TranslateState.Default:
                    Default();
                    break;
                case TranslateState.Translate:
                    Translate();
                    break;
                case TranslateState.FromShop:
                    FromShop();
                    break;
                case TranslateState.Disabled:
                    // Reset nulls the dictionary before assigning Disabled, and CheckDefault then
                    // stops dispatch from reading it.
                    Reset();
                    break;
            }
        }

        protected override bool CheckDefault()
        {
            return CurState == TranslateState.Disabled;
        }

        public override void Reset()
        {
            base.Reset();
            CurState = TranslateState.Disabled;
        }
    }
}
