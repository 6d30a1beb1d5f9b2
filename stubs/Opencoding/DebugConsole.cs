// Stand-in for the Opencoding TouchConsole asset (in-game debug console, not available here). The game
// only instantiates the console prefab and looks it up, so DebugConsole is a component with nothing
// inside. The game registers its debug commands through Opencoding.CommandHandlerSystem: CommandHandlers
// keeps each [CommandHandler] method by name; a test types a command line with standInExecute.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
        // Test-only, not part of the SDK: the registered commands by name.
        public static readonly Dictionary<string, MethodInfo> standInCommands = new Dictionary<string, MethodInfo>();

        public static void RegisterCommandHandlers(Type type)
        {
            foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.GetCustomAttribute<CommandHandlerAttribute>() != null)
                {
                    if (standInCommands.ContainsKey(m.Name))
                    {
                        throw new InvalidOperationException("Command registered twice: " + m.Name);
                    }
                    standInCommands.Add(m.Name, m);
                }
            }
        }

        // Test-only: runs a typed command line such as "TestDialog Settings".
        public static void standInExecute(string commandLine)
        {
            var parts = commandLine.Split(' ');
            standInCommands[parts[0]].Invoke(null, parts.Skip(1).Cast<object>().ToArray());
        }
    }
}
