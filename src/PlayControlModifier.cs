/*
 * Base for timed control modifiers. Activate sets the duration and shows the GameObject. Update
 * counts down while the level is not paused and the subclass allows it. When the time runs out or
 * ForceDone is called, Done hides the object, calls OnDone and asks LevelPlayScript to resolve its
 * control flags.
 */
using UnityEngine;
using Common;

public abstract class PlayControlModifier : MonoBehaviour {
  public float timeOut {
    get; private set;
  }

  public float timeRest {
    get; private set;
  }

  protected abstract void OnEnter();
  protected abstract void OnDone();
  protected abstract void OnActivate(bool reactivated);

  private bool _isActive;
  public bool isActive {
    get { return _isActive; }
    private set {
      _isActive = value;
      // Showing or hiding the GameObject also turns Update on or off, since Unity does not call
      // Update on inactive objects.
      gameObject.SetActive(_isActive);
    }
  }

  protected virtual bool CheckCanSubtractTime() {
    return true;
  }

  protected void Update() {
    if (isActive) {
      bool isPaused = false;
      if( SingletonMonoBehaviour<LevelPlayScript>.instanceExists ) {
        isPaused = SingletonMonoBehaviour<LevelPlayScript>.instance.isPaused;
      }
      bool canSubtractTime = CheckCanSubtractTime();
      if (!isPaused) {
        if (canSubtractTime) {
          // Unscaled time keeps the countdown in real seconds, whatever Time.timeScale is.
          timeRest -= Time.unscaledDeltaTime;
        }
      }
      // Runs even while paused, but the modifier ends only after timeRest drops below zero. So
      // Activate(0) ends on the first unpaused frame that subtracts time.
      if (timeRest < 0f) {
        timeRest = 0f;
        Done();
      }
    }
  }

  public void EnterModifier() {
    OnEnter();
  }

  public void ForceDone() {
    Done();
  }

  private void Done() {
    timeRest = 0f;
    isActive = false;
    OnDone();
    SingletonMonoBehaviour<LevelPlayScript>.instance.ResolveControlFlags();
  }

  public void Activate(float newTimeOut) {
    timeOut = newTimeOut;
    timeRest = newTimeOut;
    var wasActive = _isActive;
    isActive = true;
    OnActivate(wasActive);
  }

  public void Reactivate() {
    // Restarts the full countdown only for a modifier that is already active and has a positive
    // timeOut. Otherwise it does nothing.
    if( _isActive && (timeOut > float.Epsilon) ) {
      timeRest = timeOut;
      isActive = true;
      OnActivate(true);
    }
  }

}
