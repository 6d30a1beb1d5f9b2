// Stand-in for the Facebook SDK for Unity (sign-in and social, not available here): the result objects
// that FB passes to the game's callbacks. Not part of the SDK. The result interfaces live in the
// game's assembly, so a result is a run-time proxy for the interface the callback asks for: each
// property getter answers the value stored under the property's name (Error, Cancelled, RawResult,
// ResultDictionary, AccessToken, ...), or the type's default when none is stored.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Facebook.Unity
{
    internal class FacebookStandInResult : DispatchProxy
    {
        private Dictionary<string, object> _values;

        internal static object Create(Type resultInterface, Dictionary<string, object> values)
        {
            object proxy = DispatchProxy.Create(resultInterface, typeof(FacebookStandInResult));
            ((FacebookStandInResult)proxy)._values = values;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            object value;
            if (targetMethod.Name.StartsWith("get_", StringComparison.Ordinal)
                && _values.TryGetValue(targetMethod.Name.Substring(4), out value))
            {
                return value;
            }

            Type returnType = targetMethod.ReturnType;
            return returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
        }
    }
}
