/*
 * Queues actions posted from any thread and runs them on Unity's main thread from one coroutine
 * that, after each frame yield, drains the queue under a ReaderWriterLockSlim. The single instance
 * and its coroutine enumerator are built by the static constructor, and nothing runs until that
 * enumerator is started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

public sealed class Dispatcher
{
    public static Dispatcher instance { get; private set; }
    public GameObject gameObject { get; set; }
    public IEnumerator dispatcherCoroutine { get; private set; }

    private readonly ReaderWriterLockSlim _dispatchQueueLock = new ReaderWriterLockSlim();
    private readonly Queue<Action> _dispatchQueue = new Queue<Action>();

    static Dispatcher()
    {
        instance = new Dispatcher();
    }

    private Dispatcher()
    {
        dispatcherCoroutine = CreateDispatcherCoroutine();
    }

    public void Post(Action action)
    {
        // This is true only on the thread that owns the lock, which here means an action inside
        // the drain loop is posting another one; entering the lock again would throw, since it has
        // no recursion support.
        if (_dispatchQueueLock.IsWriteLockHeld)
        {
            _dispatchQueue.Enqueue(action);
            return;
        }

        _dispatchQueueLock.EnterWriteLock();
        try
        {
            _dispatchQueue.Enqueue(action);
        }
        finally
        {
            _dispatchQueueLock.ExitWriteLock();
        }
    }

    [DebuggerHidden]
    private IEnumerator CreateDispatcherCoroutine()
    {
        while (true)
        {
            yield return null;

            // The upgradeable read lock covers the count check and is upgraded to the write lock
            // only when there is work.
            _dispatchQueueLock.EnterUpgradeableReadLock();
            try
            {
                // Only the actions queued at this point run this frame: with 3 queued, one of
                // which posts a fourth, 3 run and 1 waits for the next frame.
                var dispatchQueueCount = _dispatchQueue.Count;
                if (dispatchQueueCount > 0)
                {
                    _dispatchQueueLock.EnterWriteLock();
                    try
                    {
                        while (dispatchQueueCount > 0)
                        {
                            try
                            {
                                var action = _dispatchQueue.Dequeue();
                                action();
                            }
                            catch (Exception e)
                            {
                                // A throwing action is logged and the remaining actions still run.
                                Debug.LogException(e);
                            }

                            dispatchQueueCount--;
                        }
                    }
                    finally
                    {
                        _dispatchQueueLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                _dispatchQueueLock.ExitUpgradeableReadLock();
            }
        }
    }
}
