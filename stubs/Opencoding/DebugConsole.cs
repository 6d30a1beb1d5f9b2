// Stand-in for the Opencoding TouchConsole asset (in-game debug console, not available here). The game
// only instantiates the console prefab and looks it up, so DebugConsole is a component with nothing
// inside. The game imports Opencoding.CommandHandlerSystem for its debug commands: CommandHandlers keeps
// the types given to RegisterCommandHandlers in a public static list that tests can read and clear; no
// console runs them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opencoding.Console
{
    public class DebugConsole : MonoBehaviour
    {
    }
}

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandHandlerAttribute : Attribute
    {
    }

    public static class CommandHandlers
    {
        // Test-only, not part of the SDK: every type given to RegisterCommandHandlers, in order.
        public static readonly List<Type> standInRegisteredTypes = new List<Type>();

        public static void RegisterCommandHandlers(Type type)
        {
            standInRegisteredTypes.Add(type);
        }
    }
}
