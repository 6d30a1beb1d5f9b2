/*
 * Plays an assigned effect prefab at this object's position, either automatically on enable
 * (optionally after a frame and time delay) or when PlayEffect is called. Only non-one-shot
 * instances are held. Those are the only ones stopped and released when the object is disabled or
 * destroyed. Subclasses can change where the effect plays and react after it starts through the
 * virtual hooks.
 */
using Common;
using System.Collections;
using UnityEngine;

public class EffectTrigger : MonoBehaviour
{
	[Header("Effect properties")]
	public EffectPrefab effect;

	public bool autoPlay;

	public int autoPlayDelayFrames;

	public float autoPlayDelayTime;

	public bool createAsChildObject;

	private EffectPrefab _effectInstance;

	public EffectPrefab effectInstance => _effectInstance;

	protected virtual void Awake()
	{
	}

	protected virtual void OnEnable()
	{
		if (!autoPlay)
		{
			return;
		}
		// Any positive frame count or time delay goes through the coroutine; otherwise the effect
		// plays at once.
		if (autoPlayDelayFrames > 0 || autoPlayDelayTime > float.Epsilon)
		{
			StartCoroutine(PlayEffectDelayedCoroutine());
		}
		else
		{
			PlayEffect();
		}
	}

	protected virtual void OnDisable()
	{
		if (_effectInstance != null)
		{
			_effectInstance.EffectStop();
			_effectInstance = null;
		}
	}

	protected virtual void OnDestroy()
	{
		if (_effectInstance != null)
		{
			_effectInstance.EffectStop();
			_effectInstance = null;
		}
	}

	protected virtual Vector3 GetPlayPosition()
	{
		return transform.position;
	}

	public void PlayEffect()
	{
		// A held looping instance blocks replaying, so repeated calls don't stack looping effects.
		// One-shots are never held, so they can be played again.
		if (_effectInstance == null)
		{
			if (effect != null)
			{
				EffectPrefab effectPrefab = effect.PlayEffectAtPoint(GetPlayPosition());
				if (!effect.isOneShot)
				{
					_effectInstance = effectPrefab;
				}
				if (createAsChildObject)
				{
					// worldPositionStays keeps the effect where it was spawned while attaching it
					// to this object.
					effectPrefab.transform.SetParent(transform, worldPositionStays: true);
				}
				AfterPlayEffect(effectPrefab);
			}
			else
			{
				Debug.LogWarning("EffectPrefab is not assigned !");
			}
		}
	}

	protected virtual void AfterPlayEffect(EffectPrefab effectInst)
	{
	}

	public IEnumerator PlayEffectDelayedCoroutine()
	{
		if (autoPlayDelayFrames > 0)
		{
			for (int i = 0; i < autoPlayDelayFrames; i++)
			{
				yield return null;
			}
		}
		// The frame wait runs first and then the time wait, e.g. 2 frames and 0.5 s waits both, in
		// that order.
		if (autoPlayDelayTime > float.Epsilon)
		{
			yield return new WaitForSeconds(autoPlayDelayTime);
		}
		PlayEffect();
	}
}
