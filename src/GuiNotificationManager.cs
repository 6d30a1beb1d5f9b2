/*
 * Shows two kinds of transient HUD notices under this object: one text banner that a newer call
 * may replace by priority, and a left-to-right row of icons, one per play-control modifier.
 * Banners report their end through a callback so the held reference is dropped. Icons call
 * ModDestroyed when their fade completes so the rest close the gap.
 */
using System.Collections.Generic;
using Common;
using Shared;
using UnityEngine;

public class GuiNotificationManager : SingletonMonoBehaviour<GuiNotificationManager> {
    /// <summary>
    /// The banner on screen now, or null once it has ended; only one is kept.
    /// </summary>
    private GuiNotificationTextScript _notificationTextScript;
    private readonly List<GuiNotificationModScript> _activeModifiers = new List<GuiNotificationModScript>();

    internal void ShowNotificationText(string notificationText, float showTextTime = 0.4f, int priority = 100) {
        var currentPriority = -1;
        if (_notificationTextScript != null) {
            currentPriority = _notificationTextScript.priority; 
        }
        
        // A new message wins when nothing is shown (priority -1) or its priority is at least the
        // current one: with 100 showing, 100 replaces it and 50 is dropped.
        var showNewMessage = currentPriority <= priority;
        if (showNewMessage) {
            if (_notificationTextScript != null) {
                // Ending the old banner runs NotificationTextScriptEnd, which clears the field
                // before the new banner is assigned.
                _notificationTextScript.EndImmediately();
            }
    
            var notificationTextObject = Instantiate(InstancesLevelPlay.levelSkin.notificationText);
            _notificationTextScript = notificationTextObject.GetComponent<GuiNotificationTextScript>();
            _notificationTextScript.Init(notificationText, NotificationTextScriptEnd, showTextTime, priority);
            _notificationTextScript.transform.SetParent(transform);
        }
    }

    private void NotificationTextScriptEnd(GuiNotificationTextScript notificationTextScript) {
        // A banner that ends after being replaced must not clear the newer one.
        if (notificationTextScript == _notificationTextScript) {
            _notificationTextScript = null;
        }
    }
    
    internal void AddPlayControlModifier(PlayControlModifier modifier) {
        // Counted before any ForceDone below, so the new icon takes the slot after every icon that
        // was still live; two live icons put it at index 2.
        var processed = 0; 

        foreach (var activeModifier in _activeModifiers) {
            if (!activeModifier.isDone) {
                processed += 1;
            }
        }
        for(var i = 0; i < _activeModifiers.Count; i++) {
            var isLast = _activeModifiers.Count - 1 == i;
            var activeModifier = _activeModifiers[i];

            if (ReferenceEquals(activeModifier.playControlModifier, modifier)) {
                if (isLast) {
                    // Already shown
                    return;
                }
                activeModifier.ForceDone();
            }
        }
        
        var guiNotificationModObject = Instantiate(InstancesLevelPlay.levelSkin.notificationControlMod);
        guiNotificationModObject.transform.SetParent(transform);
        guiNotificationModObject.transform.localPosition = Vector3.zero;

        var guiNotificationModScript = guiNotificationModObject.GetComponent<GuiNotificationModScript>();
        guiNotificationModScript.Init(modifier);
        _activeModifiers.Add(guiNotificationModScript);

        guiNotificationModScript.SetTargetPosition(processed, true);
    }

    public void ModDestroyed(GuiNotificationModScript guiNotificationModScript) {
        _activeModifiers.Remove(guiNotificationModScript);
        ModificatorUpdatePositions();
    }

    public void ModificatorUpdatePositions() {
        var activeModPosition = 0;

        foreach (var activeModifier in _activeModifiers) {
            // Fading icons keep their spot; live ones are packed to indices 0, 1, 2 and glide
            // there.
            if (!activeModifier.isDone) {
                activeModifier.SetTargetPosition(activeModPosition++, false);
            }
        }
    }
}
