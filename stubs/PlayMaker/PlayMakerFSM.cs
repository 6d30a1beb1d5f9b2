// Stand-in for the PlayMaker runtime (outside visual-scripting product, not available here): the component that
// runs an FSM on its GameObject. Start enters the first state; each Update runs the active state's actions.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    readonly Fsm _fsm = new Fsm();

    public Fsm Fsm
    {
        get { return _fsm; }
    }

    void Start()
    {
        _fsm.Start();
    }

    void Update()
    {
        _fsm.Update();
    }
}
