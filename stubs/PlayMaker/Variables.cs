// Stand-in for the PlayMaker runtime (outside visual-scripting product, not available here): the FSM variable types
// that actions use for their parameters, and FsmTime. There are no named FSM variables here, so a parameter set to
// use a variable (UseVariable) is always "None".
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public bool UseVariable { get; set; }

        public bool IsNone
        {
            get { return UseVariable; }
        }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool { Value = value };
        }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }
    }

    public static class FsmTime
    {
        // Real time, not scaled by Time.timeScale.
        public static float RealtimeSinceStartup
        {
            get { return Time.realtimeSinceStartup; }
        }
    }
}
