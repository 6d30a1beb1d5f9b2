/*
 * Base for pooled effects. Enabling the object plays the effect, disabling it stops the effect,
 * and stopping recycles the object to the shared pool once after each OnSpawn.
 */
using UnityEngine;

public class EffectPrefab : MonoBehaviour
{
    public bool isOneShot;

    private bool _objectPoolInitialized;
    private bool _instanceActive;

    public bool useObjectPool = true;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
        EffectPlay();
    }

    protected virtual void OnDisable()
    {
        EffectStop();
    }

    protected virtual void OnSpawn()
    {
        // EffectStop recycles only while this flag is set. A stop with no preceding OnSpawn, or a
        // second stop, does nothing.
        _instanceActive = true;
    }

    private void InitializeObjectPool()
    {
        _objectPoolInitialized = true;
        Shared.ObjectPool.CreatePool(gameObject, 0);
    }

    public EffectPrefab PlayEffectAtPoint(Vector3 position)
    {
        return PlayEffectAtPoint(position, transform.rotation);
    }

    public EffectPrefab PlayEffectAtPoint(Vector3 position, Quaternion rotation)
    {
        // The pool for this prefab is created lazily, on the first play only.
        if (useObjectPool && !_objectPoolInitialized)
        {
            InitializeObjectPool();
        }

        var inst = Shared.ObjectPool.Spawn(gameObject, position, rotation);
        var efffectPrefab = inst.GetComponent<EffectPrefab>();
        // InitEffectShot is called on the spawned copy, not on this prefab.
        efffectPrefab.InitEffectShot();
        return efffectPrefab;
    }

    protected virtual void InitEffectShot()
    {
    }

    public virtual void EffectPlay()
    {
    }

    public virtual void EffectStop()
    {
        if (_instanceActive)
        {
            _instanceActive = false;
            Shared.ObjectPool.Recycle(gameObject);
        }
    }
}
