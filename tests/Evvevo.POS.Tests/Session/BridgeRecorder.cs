using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Evvevo.POS.Tests.Sessions
{
    /// <summary>
    /// Stand-in for a Core bridge interface whose implementer (022 CommonClient) does not build
    /// yet: records every call and answers from Returns, else with a default (a completed task, a
    /// recorder for an interface, the default value otherwise); a Func in Returns answers from the arguments.
    /// </summary>
    public class BridgeRecorder : DispatchProxy
    {
        public List<(string Name, object[] Args)> Calls { get; } = new List<(string Name, object[] Args)>();

        public Dictionary<string, object> Returns { get; } = new Dictionary<string, object>();

        public static T Create<T>(params (string Name, object Value)[] returns)
        {
            var proxy = DispatchProxy.Create<T, BridgeRecorder>();
            foreach (var answer in returns)
            {
                ((BridgeRecorder)(object)proxy).Returns[answer.Name] = answer.Value;
            }
            return proxy;
        }

        public static BridgeRecorder Of(object proxy) => (BridgeRecorder)proxy;

        public IEnumerable<object[]> CallsOf(string name) => Calls.Where(i => i.Name == name).Select(i => i.Args);

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            lock (Calls)
            {
                Calls.Add((targetMethod.Name, args));
            }
            if (Returns.TryGetValue(targetMethod.Name, out var value))
            {
                return value is Func<object[], object> answer ? answer(args) : value;
            }
            var type = targetMethod.ReturnType;
            if (type == typeof(Task))
            {
                return Task.CompletedTask;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var result = Default(type.GetGenericArguments()[0]);
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new[] { result });
            }
            return Default(type);
        }

        private object Default(Type type)
        {
            if (type == typeof(void))
            {
                return null;
            }
            if (type.IsInterface)
            {
                var inner = DispatchProxy.Create(type, typeof(BridgeRecorder));
                Returns[type.Name] = inner;
                return inner;
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
