/*
 * Drives whichever particle components are on the object when the effect plays or stops, and skips
 * any that are absent.
 */
using UnityEngine;

public class EffectParticle : EffectPrefab
{
    private ParticleSystem _particleSystem;
    private ParticleEmitter _particleEmitter;

    protected override void Awake()
    {
        base.Awake();
        _particleEmitter = GetComponent<ParticleEmitter>();
        _particleSystem = GetComponent<ParticleSystem>();
    }

    public override void EffectPlay()
    {
        base.EffectPlay();

        if (_particleSystem != null)
        {
            _particleSystem.Play(true);
        }

        if (_particleEmitter != null)
        {
            _particleEmitter.emit = true;
        }
    }

    public override void EffectStop()
    {
        if (_particleSystem != null)
        {
            _particleSystem.Stop(true);
        }

        if (_particleEmitter != null)
        {
            _particleEmitter.emit = false;
        }

        // The base stop runs last because it may recycle the object into the pool, so the
        // particles are stopped first.
        base.EffectStop();
    }
}
