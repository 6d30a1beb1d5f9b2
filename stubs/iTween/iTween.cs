// Stand-in for iTween (outside tweening library, not available here): a small working replacement with only the
// members and hash keys the game uses. A tween is a component added to the target; from its Start it runs over frames
// (scaled time, or unscaled time with "ignoretimescale"), after an optional "delay", along the "easetype" curve, and
// sends its callbacks as Unity's SendMessage would (to every script on the receiving object that has a method of that
// name, private ones too; no receiver is no error). At the end it lands exactly on the end value, sends "oncomplete"
// and removes itself.
//   ValueTo: "from", "to" (float), "time", "easetype", "onupdate" + "onupdatetarget" (called with the current value).
//   MoveTo: "position" (world), "time", "delay", "easetype", "ignoretimescale", "onstart" + "onstartparams",
//   "oncomplete" + "oncompleteparams" (sent to the moved object); "name" is accepted and unused.
// EaseType has only easeInOutCubic, the curve every caller passes as "easetype", so every tween follows it.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInOutCubic
    }

    // Kind of tween: Stop matches its type argument against the start of this ("moveto", "valueto").
    string _kind;
    Hashtable _args;
    float _time;
    float _delay;
    bool _ignoreTimeScale;
    float _waited;
    float _elapsed;
    bool _running;
    bool _done;
    float _fromValue;
    float _toValue;
    Vector3 _fromPosition;
    Vector3 _toPosition;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            throw new ArgumentException("iTween.Hash needs key and value pairs.");
        }
        var table = new Hashtable(args.Length / 2);
        for (var i = 0; i < args.Length; i += 2)
        {
            table.Add(args[i], args[i + 1]);
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        var tween = Launch(target, args, "valueto");
        tween._fromValue = Convert.ToSingle(args["from"]);
        tween._toValue = Convert.ToSingle(args["to"]);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = Launch(target, args, "moveto");
        tween._toPosition = (Vector3)args["position"];
    }

    public static void Stop(GameObject target, string type)
    {
        foreach (var tween in target.GetComponents<iTween>())
        {
            if (tween._kind.StartsWith(type ?? "", StringComparison.OrdinalIgnoreCase))
            {
                tween.Dispose();
            }
        }
    }

    static iTween Launch(GameObject target, Hashtable args, string kind)
    {
        var tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._args = args;
        tween._time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween._delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween._ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        return tween;
    }

    void Start()
    {
        if (_delay <= 0f)
        {
            Begin();
        }
    }

    void Update()
    {
        if (_done)
        {
            return;
        }
        var deltaTime = _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!_running)
        {
            _waited += deltaTime;
            if (_waited >= _delay)
            {
                Begin();
            }
            return;
        }
        _elapsed += deltaTime;
        if (_time <= 0f || _elapsed >= _time)
        {
            Apply(1f);
            _done = true;
            SendCallback("oncomplete", _args["oncompleteparams"]);
            Dispose();
            return;
        }
        Apply(_elapsed / _time);
    }

    void Begin()
    {
        _running = true;
        _fromPosition = transform.position;
        SendCallback("onstart", _args["onstartparams"]);
    }

    void Apply(float percentage)
    {
        if (_kind == "valueto")
        {
            SendCallback("onupdate", Ease(_fromValue, _toValue, percentage));
        }
        else
        {
            transform.position = new Vector3(
                Ease(_fromPosition.x, _toPosition.x, percentage),
                Ease(_fromPosition.y, _toPosition.y, percentage),
                Ease(_fromPosition.z, _toPosition.z, percentage));
        }
    }

    // easeInOutCubic, the only curve the game uses.
    static float Ease(float start, float end, float value)
    {
        value /= 0.5f;
        end -= start;
        if (value < 1f)
        {
            return end * 0.5f * value * value * value + start;
        }
        value -= 2f;
        return end * 0.5f * (value * value * value + 2f) + start;
    }

    void Dispose()
    {
        _done = true;
        Destroy(this);
    }

    void SendCallback(string callback, object parameter)
    {
        var method = _args[callback] as string;
        if (method == null)
        {
            return;
        }
        var receiver = _args[callback + "target"] as GameObject ?? gameObject;
        if (receiver == null)
        {
            return;
        }
        foreach (var script in receiver.GetComponents<MonoBehaviour>())
        {
            CallMethod(script, method, parameter);
        }
    }

    static void CallMethod(MonoBehaviour script, string name, object parameter)
    {
        for (var type = script.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name != name)
                {
                    continue;
                }
                var parameters = method.GetParameters();
                if (parameters.Length == 0)
                {
                    method.Invoke(script, null);
                    return;
                }
                if (parameters.Length == 1 && (parameter == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(parameter)))
                {
                    method.Invoke(script, new[] { parameter });
                    return;
                }
            }
        }
    }
}
