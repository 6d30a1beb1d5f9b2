/*
 * Animates one uppercase text banner near the top of the view through timed phases. It grows from
 * 0.2 to full scale in 0.2 s, holds for the requested time, then grows to 1.2 while fading to
 * transparent in 0.3 s, and returns to the object pool. Its red and blue effect copies carry the
 * same text and alpha. The callback passed to Init is called just before recycling, whether the
 * run ends normally or through EndImmediately.
 */
using System;
using Shared;
using UnityEngine;

public class GuiNotificationTextScript : MonoBehaviour {
    private const float cTopPosition = 2f;
    private const float cTimeGrow = 0.2f;
    private const float cTimeFadeOut = 0.3f;
    private const float cScaleStart = 0.2f;
    private const float cScaleFadeOut = 1.2f;

    private enum GuiTextNotificationPhases {
        Init,
        Grow,
        ShowText,
        FadeOut,
        Destroy
    }

    private GuiTextNotificationPhases _phase;
    private float _phaseStartTime;
    private float _phaseEndTime;
    private TextMesh _textMesh;
    private TextMesh _textMeshEffectRed;
    private TextMesh _textMeshEffectBlue;
    private float _showTextTime;
    private int _priority;

    private Action<GuiNotificationTextScript> _beforeEndCallBackFunc;

    public int priority {
        get { return _priority; }
    }

    protected void Start() {
        Update();   // to fix position immediately
    }

    protected void Update() {
        // Nothing runs until Init has found the text meshes, so a recycle never fires before a
        // callback is set.
        if (_textMesh == null) {
            return;
        }

        // Update Position
        var topCenterRay = Camera.main.ScreenPointToRay(new Vector3(Camera.main.pixelWidth * 0.5f,
            Camera.main.pixelHeight, 0));
        // Only y and z are set. y sits 2 units below the world height of the screen's top-centre
        // point and is re-read each frame, so the banner follows the camera.
        transform.position = new Vector3(transform.position.x, topCenterRay.origin.y - cTopPosition, -1);
         
        if (_phase == GuiTextNotificationPhases.Destroy) {
            // Destroy is entered when FadeOut ends and acted on in the next frame.
            Recycle();
        } else {
            // Update time phase
            if (Time.time > _phaseEndTime) {
                // At most one phase advances per frame; Init's end time of 0 makes the first
                // Update enter Grow at once.
                StartNextPhase();
            }
            // Progress in the current phase, 0 right after a switch; ShowText and Destroy do not
            // use it.
            var t = (Time.time - _phaseStartTime) / (_phaseEndTime - _phaseStartTime);
            
            if (_phase == GuiTextNotificationPhases.Grow) {
                var scale = Mathf.Lerp(cScaleStart, 1.0f, t);
                transform.localScale = new Vector3(scale, scale, 1f);
            } else if (_phase == GuiTextNotificationPhases.FadeOut) {
                // E.g. t 0.5 in FadeOut gives scale 1.1 and alpha 0.5.
                var scale = Mathf.Lerp(1.0f, cScaleFadeOut, t);
                transform.localScale = new Vector3(scale, scale, 1f);

                var alpha = Mathf.Lerp(1f, 0f, t);

                _textMesh.color = new Color(_textMesh.color.r, _textMesh.color.g, _textMesh.color.b, alpha);
                _textMeshEffectRed.color = new Color(_textMeshEffectRed.color.r, _textMeshEffectRed.color.g,
                    _textMeshEffectRed.color.b, alpha);
                _textMeshEffectBlue.color = new Color(_textMeshEffectBlue.color.r, _textMeshEffectBlue.color.g,
                    _textMeshEffectBlue.color.b, alpha);
            }
        }        
    }
    
    private void StartNextPhase() {
        _phaseStartTime = Time.time;
        switch (_phase) {
            case GuiTextNotificationPhases.Init:
                _phase = GuiTextNotificationPhases.Grow;
                _phaseEndTime = Time.time + cTimeGrow;
                break;
            case GuiTextNotificationPhases.Grow:
                _phase = GuiTextNotificationPhases.ShowText;
                _phaseEndTime = Time.time + _showTextTime;
                break;
            case GuiTextNotificationPhases.ShowText:
                _phase = GuiTextNotificationPhases.FadeOut;
                _phaseEndTime = Time.time + cTimeFadeOut;
                break;
            case GuiTextNotificationPhases.FadeOut:
                _phase = GuiTextNotificationPhases.Destroy;
                _phaseEndTime = Time.time;
                break;
        }
    }

    public void Init(string notificationText, Action<GuiNotificationTextScript> beforeEndCallBack, float showTextTime = 0.4f, int aPriority = 100) {
        // Null text becomes an empty banner.
        notificationText = (notificationText ?? string.Empty).ToUpper();
        _beforeEndCallBackFunc = beforeEndCallBack;
        var textTrans = transform.FindChild("Text");
        _textMesh = textTrans.GetComponent<TextMesh>();
        _textMeshEffectRed = textTrans.FindChild("TextEffectRed").GetComponent<TextMesh> ();
        _textMeshEffectBlue = textTrans.FindChild("TextEffectBlue").GetComponent<TextMesh>();
        _textMesh.text = notificationText;
        _textMeshEffectRed.text = notificationText;
        _textMeshEffectBlue.text = notificationText;
        // A banner taken back from the pool starts over from Init at full alpha.
        _textMesh.color = new Color(_textMesh.color.r, _textMesh.color.g, _textMesh.color.b, 1f);
        _textMeshEffectRed.color = new Color(_textMeshEffectRed.color.r, _textMeshEffectRed.color.g,
            _textMeshEffectRed.color.b, 1f);
        _textMeshEffectBlue.color = new Color(_textMeshEffectBlue.color.r, _textMeshEffectBlue.color.g,
            _textMeshEffectBlue.color.b, 1f);
        _phase = GuiTextNotificationPhases.Init;
        _phaseEndTime = 0f;
        _showTextTime = showTextTime;
        _priority = aPriority;
    }

    public void EndImmediately() {
        Recycle();
    }

    private void Recycle() {
        // The callback runs before pooling so the owner can drop its reference first.
        _beforeEndCallBackFunc(this);
        ObjectPool.Recycle(gameObject);
    }
}
