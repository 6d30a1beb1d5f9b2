/*
 * Registers this class's handlers with the debug console once. TestDialog passes its argument to a
 * TestDialogsPanel, creating one when the scene has none.
 */
using Opencoding.CommandHandlerSystem;
using UnityEngine;

/// <summary>
/// Tester commands of the debug console: the test dialogs of TestDialogsPanel.
/// </summary>
public static class DebugConsoleCommands
{
    private static bool _initialized;

    public static void Init()
    {
        if (_initialized)
        {
            return;
        }
        // Set before registering, so a second Init never registers the handlers twice.
        _initialized = true;
        CommandHandlers.RegisterCommandHandlers(typeof(DebugConsoleCommands));
    }

    [CommandHandler]
    private static void TestDialog(string command)
    {
        var panel = Object.FindObjectOfType<TestDialogsPanel>();
        if (panel == null)
        {
            panel = new GameObject("TestDialogsPanel").AddComponent<TestDialogsPanel>();
        }
        panel.TestCommand(command);
    }
}
