// Stand-in for the PlayMaker runtime (outside visual-scripting product, not available here): a minimal finite state
// machine that runs a state's actions as PlayMaker does. Entering a state calls OnEnter on each action in order;
// each frame OnUpdate is called on each action not yet finished; when every action of the state has called Finish()
// the FINISHED event is raised. An event leaves the state by its transition: OnExit on each entered action, then the
// target state is entered. FINISHED in a state without a FINISHED transition stops the FSM (the state is exited).
// Events raised while the FSM is calling its actions take effect once that call returns, so the remaining actions of
// the state are not called; the first event wins. Events raised from OnExit are ignored. Reset is an editor call and
// is not called at runtime. Only FINISHED transitions exist: the game's actions raise no other event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        public static readonly FsmEvent Finished = new FsmEvent("FINISHED");

        FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    // Stand-in only: a state as a test builds it in code: a name, its actions and the state that FINISHED leads to
    // (null: FINISHED stops the FSM).
    public class FsmState
    {
        public FsmState(string name, string finishedTransition, params FsmStateAction[] actions)
        {
            Name = name;
            FinishedTransition = finishedTransition;
            Actions = new List<FsmStateAction>(actions);
        }

        public string Name { get; private set; }

        public string FinishedTransition { get; set; }

        public List<FsmStateAction> Actions { get; private set; }
    }

    public class Fsm
    {
        // PlayMaker also stops an FSM that switches state this many times without returning control.
        const int MaxLoopCount = 1000;

        readonly List<FsmState> _states = new List<FsmState>();
        FsmState _switchTo;
        bool _stopPending;
        bool _processing;
        bool _exiting;

        // Stand-in only: the states; the first one is the start state.
        public List<FsmState> States
        {
            get { return _states; }
        }

        public FsmState ActiveState { get; private set; }

        public string ActiveStateName
        {
            get { return ActiveState == null ? null : ActiveState.Name; }
        }

        public bool Started { get; private set; }

        public bool Finished { get; private set; }

        bool Pending
        {
            get { return _switchTo != null || _stopPending; }
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || !Started || Finished || ActiveState == null || _exiting || Pending)
            {
                return;
            }
            if (fsmEvent.Name != FsmEvent.Finished.Name)
            {
                return;
            }
            var target = ActiveState.FinishedTransition;
            if (target == null)
            {
                _stopPending = true;
            }
            else
            {
                _switchTo = GetState(target);
            }
            if (!_processing)
            {
                Run(null);
            }
        }

        internal void Start()
        {
            if (Started)
            {
                return;
            }
            Started = true;
            foreach (var action in _states.SelectMany(s => s.Actions))
            {
                action.Fsm = this;
                CreateMissingVariables(action);
            }
            if (_states.Count == 0)
            {
                Finished = true;
                return;
            }
            Run(() => EnterState(_states[0]));
        }

        internal void Update()
        {
            if (!Started || Finished || ActiveState == null || _processing)
            {
                return;
            }
            Run(() =>
            {
                var state = ActiveState;
                foreach (var action in state.Actions.ToArray())
                {
                    if (Pending)
                    {
                        return;
                    }
                    if (action.entered && !action.finished)
                    {
                        action.OnUpdate();
                    }
                }
                CheckAllFinished(state);
            });
        }

        // Calls into the actions, then carries out the state changes they asked for.
        void Run(Action body)
        {
            _processing = true;
            try
            {
                if (body != null)
                {
                    body();
                }
                var loops = 0;
                while (Pending)
                {
                    if (++loops > MaxLoopCount)
                    {
                        throw new InvalidOperationException("FSM loop: more than " + MaxLoopCount + " state changes at once (state " + ActiveStateName + ").");
                    }
                    ExitState();
                    if (_stopPending)
                    {
                        _stopPending = false;
                        _switchTo = null;
                        ActiveState = null;
                        Finished = true;
                        return;
                    }
                    var next = _switchTo;
                    _switchTo = null;
                    EnterState(next);
                }
            }
            finally
            {
                _processing = false;
            }
        }

        void EnterState(FsmState state)
        {
            ActiveState = state;
            foreach (var action in state.Actions)
            {
                action.Fsm = this;
                action.entered = false;
                action.finished = false;
            }
            foreach (var action in state.Actions.ToArray())
            {
                if (Pending)
                {
                    return;
                }
                action.entered = true;
                action.OnEnter();
            }
            CheckAllFinished(state);
        }

        void ExitState()
        {
            _exiting = true;
            try
            {
                foreach (var action in ActiveState.Actions.ToArray())
                {
                    if (action.entered)
                    {
                        action.entered = false;
                        action.OnExit();
                    }
                }
            }
            finally
            {
                _exiting = false;
            }
        }

        void CheckAllFinished(FsmState state)
        {
            if (!Pending && ActiveState == state && state.Actions.All(a => a.finished))
            {
                Event(FsmEvent.Finished);
            }
        }

        FsmState GetState(string name)
        {
            var state = _states.FirstOrDefault(s => s.Name == name);
            if (state == null)
            {
                throw new InvalidOperationException("FSM has no state named '" + name + "'.");
            }
            return state;
        }

        // PlayMaker's loader creates every FSM variable field of an action, so an action never sees a null one.
        static void CreateMissingVariables(FsmStateAction action)
        {
            foreach (var field in action.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (typeof(NamedVariable).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(action) == null)
                {
                    field.SetValue(action, Activator.CreateInstance(field.FieldType));
                }
            }
        }
    }
}
