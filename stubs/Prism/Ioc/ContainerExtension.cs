// Stand-in for a Prism container extension such as DryIocContainerExtension (Prism is not served by
// the package registry).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Prism.Ioc
{
    /// <summary>
    /// Container that builds registered types with their greatest constructor, resolving each
    /// parameter from the container.
    /// </summary>
    public class ContainerExtension : IContainerExtension
    {
        private readonly object _locker = new object();
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();

        public void Register<T>()
        {
            Add(typeof(T), () => Build(typeof(T)));
        }

        /// <summary>
        /// One TTo instance, built on first resolve of TFrom.
        /// </summary>
        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            Lazy<object> instance = new Lazy<object>(() => Build(typeof(TTo)));
            Add(typeof(TFrom), () => instance.Value);
        }

        public void RegisterInstance<T>(T instance)
        {
            Add(typeof(T), () => instance);
        }

        private object Resolve(Type type)
        {
            Func<object> factory;
            lock (_locker)
            {
                if (!_factories.TryGetValue(type, out factory))
                {
                    throw new InvalidOperationException($"Type {type.FullName} is not registered.");
                }
            }
            return factory();
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        private void Add(Type type, Func<object> factory)
        {
            lock (_locker)
            {
                _factories[type] = factory;
            }
        }

        private object Build(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault() ?? throw new InvalidOperationException($"Type {type.FullName} has no public constructor.");
            object[] arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
