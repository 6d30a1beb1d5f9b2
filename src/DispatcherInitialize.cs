/*
 * Hosts the dispatcher's coroutine on a GameObject kept across scene loads, starts it once per
 * process, and can create that object on demand.
 */
using UnityEngine;

public class DispatcherInitialize : MonoBehaviour
{
    private static bool _isInitialized;

    public virtual void Awake()
    {
        Initialize();

        gameObject.name = "Dispatcher [Global]";
    }

    public void Initialize()
    {
        // Because the flag is static, only the first instance starts the shared enumerator; later
        // instances are only renamed by Awake.
        if (_isInitialized)
        {
            return;
        }

        _isInitialized = true;
        DontDestroyOnLoad(gameObject);
        Dispatcher.instance.gameObject = gameObject;
        StartCoroutine(Dispatcher.instance.dispatcherCoroutine);
    }

    public static void Init()
    {
        var existingInitializer = FindObjectOfType<DispatcherInitialize>();
        if (existingInitializer == null && Dispatcher.instance.gameObject == null)
        {
            var gameObject = new GameObject();
            // AddComponent runs Awake, which performs the initialization.
            gameObject.AddComponent<DispatcherInitialize>();
        }
    }
}
