// Stand-in for the PlayMaker runtime (outside visual-scripting product, not available here): the base class of the
// game's FSM actions. The FSM (Fsm.cs) calls OnEnter, OnUpdate and OnExit; Finish() marks the action done.
namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        internal bool entered;
        internal bool finished;

        public Fsm Fsm { get; internal set; }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public void Finish()
        {
            finished = true;
        }
    }
}
