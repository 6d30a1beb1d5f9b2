// Stand-in for UUnit, the PlayFab SDK's small test runner (outside code, not available here): a small working
// replacement of the types the game's UnityIncrementalTestRunner uses. The game itself declares UUnitTestAttribute
// and UUnitSkipException (src/PlayFab/UUnit/UUnit.cs, an assembly this one cannot reference), so they are recognised
// by full name: a test is an instance method carrying PlayFab.UUnit.UUnitTestAttribute on a non-abstract subclass of
// the given test case type, run on a fresh instance; a test that throws PlayFab.UUnit.UUnitSkipException is skipped,
// one that throws anything else failed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace PlayFab.UUnit
{
    public abstract class UUnitTestCase
    {
    }

    public class UUnitTestSuite
    {
        const string TestAttributeName = "PlayFab.UUnit.UUnitTestAttribute";
        const string SkipExceptionName = "PlayFab.UUnit.UUnitSkipException";

        readonly List<MethodInfo> _tests = new List<MethodInfo>();
        readonly UUnitTestResult _result = new UUnitTestResult();
        int _next;

        public void FindAndAddAllTestCases(Type testCaseType)
        {
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes).OrderBy(t => t.FullName, StringComparer.Ordinal))
            {
                if (!type.IsClass || type.IsAbstract || !type.IsSubclassOf(testCaseType))
                {
                    continue;
                }
                var methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.GetParameters().Length == 0 && m.GetCustomAttributes(true).Any(a => a.GetType().FullName == TestAttributeName))
                    .OrderBy(m => m.MetadataToken);
                _tests.AddRange(methods);
            }
        }

        // Runs the next test; true once every test has run.
        public bool RunOneTest()
        {
            if (_next < _tests.Count)
            {
                var method = _tests[_next++];
                var name = method.DeclaringType.FullName + "." + method.Name;
                try
                {
                    var instance = Activator.CreateInstance(method.ReflectedType);
                    method.Invoke(instance, null);
                    _result.Passed();
                }
                catch (TargetInvocationException e)
                {
                    var error = e.InnerException ?? e;
                    if (error.GetType().FullName == SkipExceptionName)
                    {
                        _result.Skipped();
                    }
                    else
                    {
                        _result.Failed(name, error);
                    }
                }
            }
            return _next >= _tests.Count;
        }

        public UUnitTestResult GetResults()
        {
            return _result;
        }

        static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }

    public class UUnitTestResult
    {
        readonly List<string> _failures = new List<string>();
        int _run;
        int _passed;
        int _skipped;

        internal void Passed()
        {
            _run++;
            _passed++;
        }

        internal void Skipped()
        {
            _run++;
            _skipped++;
        }

        internal void Failed(string test, Exception error)
        {
            _run++;
            _failures.Add(test + ": " + error.GetType().Name + ": " + error.Message);
        }

        // "N tests run, N passed, N failed, N skipped", then one line per failed test.
        public string Summary()
        {
            var text = new StringBuilder();
            text.Append(_run).Append(" tests run, ").Append(_passed).Append(" passed, ").Append(_failures.Count).Append(" failed, ").Append(_skipped).Append(" skipped");
            foreach (var failure in _failures)
            {
                text.Append('\n').Append("FAILED ").Append(failure);
            }
            return text.ToString();
        }
    }
}
