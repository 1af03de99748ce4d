// Stand-in for Ninject's StandardKernel, the container the GARVOLIX starters create
// (new StandardKernel()) and hand to the IoC holders. Written from those callers: it keeps the
// bindings made through Bind<T>(), builds bound types by injecting their constructor arguments,
// keeps singleton-scoped instances single, and binds a concrete class to itself when asked for one
// that has no binding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Ninject.Modules;
using Ninject.Parameters;
using Ninject.Syntax;

namespace Ninject
{
    /// <summary>
    /// The container: bindings from service types, and resolution that builds them.
    /// </summary>
    public class StandardKernel : IKernel
    {
        private static readonly IParameter[] NoParameters = new IParameter[0];

        private readonly object _sync = new object();
        private readonly Dictionary<Type, List<IBinding>> _bindings = new Dictionary<Type, List<IBinding>>();

        /// <summary>
        /// Types being built on this thread, to report a cyclical dependency instead of
        /// overflowing the stack.
        /// </summary>
        [ThreadStatic]
        private static HashSet<Type> _building;

        public IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding<T>();
            lock (_sync)
            {
                List<IBinding> list;
                if (!_bindings.TryGetValue(typeof(T), out list))
                {
                    list = new List<IBinding>();
                    _bindings.Add(typeof(T), list);
                }
                list.Add(binding);
            }
            return binding;
        }

        public T Get<T>(params IParameter[] parameters)
        {
            object instance;
            if (!TryResolve(typeof(T), parameters ?? NoParameters, out instance))
            {
                throw new ActivationException(string.Format(
                    "Error activating {0}: no matching bindings are available, and the type is not self-bindable.",
                    typeof(T)));
            }
            return (T)instance;
        }

        public object TryGet(Type service, params IParameter[] parameters)
        {
            object instance;
            return TryResolve(service, parameters ?? NoParameters, out instance) ? instance : null;
        }

        /// <summary>
        /// Resolves a service. Returns false only when nothing can build it (no binding and not
        /// self-bindable); a binding that fails to build throws.
        /// </summary>
        private bool TryResolve(Type service, IParameter[] parameters, out object instance)
        {
            IBinding binding = FindBinding(service);
            if (binding != null)
            {
                instance = binding.Resolve(implementation => Build(implementation, parameters));
                return true;
            }

            if (IsSelfBindable(service))
            {
                // Implicit self-binding: a new instance each time, as an unscoped binding would give.
                instance = Build(service, parameters);
                return true;
            }

            instance = null;
            return false;
        }

        private IBinding FindBinding(Type service)
        {
            lock (_sync)
            {
                List<IBinding> list;
                if (!_bindings.TryGetValue(service, out list) || list.Count == 0)
                    return null;

                if (list.Count > 1)
                {
                    throw new ActivationException(string.Format(
                        "Error activating {0}: more than one matching bindings are available ({1}).",
                        service, string.Join(", ", list.Select(b => b.Implementation.ToString()))));
                }
                return list[0];
            }
        }

        private bool CanResolve(Type service)
        {
            lock (_sync)
            {
                List<IBinding> list;
                if (_bindings.TryGetValue(service, out list) && list.Count > 0)
                    return true;
            }
            return IsSelfBindable(service);
        }

        private static bool IsSelfBindable(Type type)
        {
            return type.IsClass
                   && !type.IsAbstract
                   && !type.ContainsGenericParameters
                   && type != typeof(string)
                   && !typeof(Delegate).IsAssignableFrom(type)
                   && !type.IsArray;
        }

        /// <summary>
        /// Builds <paramref name="implementation"/> through the public constructor with the most
        /// parameters that can all be satisfied, from the named arguments, the bindings, or the
        /// parameter's own default value.
        /// </summary>
        private object Build(Type implementation, IParameter[] parameters)
        {
            if (_building == null)
                _building = new HashSet<Type>();

            if (!_building.Add(implementation))
            {
                throw new ActivationException(string.Format(
                    "Error activating {0}: a cyclical dependency was detected between the constructors of the bound types.",
                    implementation));
            }

            try
            {
                ConstructorInfo constructor = SelectConstructor(implementation, parameters);
                if (constructor == null)
                {
                    throw new ActivationException(string.Format(
                        "Error activating {0}: no public constructor can be satisfied by the bindings and arguments given.",
                        implementation));
                }

                ParameterInfo[] targets = constructor.GetParameters();
                var arguments = new object[targets.Length];
                for (int i = 0; i < targets.Length; i++)
                {
                    arguments[i] = ResolveArgument(targets[i], parameters);
                }

                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    // The constructor's own exception goes to the caller, not the reflection wrapper.
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
            }
            finally
            {
                _building.Remove(implementation);
            }
        }

        private ConstructorInfo SelectConstructor(Type implementation, IParameter[] parameters)
        {
            ConstructorInfo best = null;
            int bestCount = -1;
            int bestNamed = -1;

            foreach (ConstructorInfo constructor in implementation.GetConstructors(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] targets = constructor.GetParameters();
                int named = 0;
                bool satisfiable = true;

                foreach (ParameterInfo target in targets)
                {
                    if (FindArgument(target, parameters) != null)
                        named++;
                    else if (!CanResolve(target.ParameterType) && !target.HasDefaultValue)
                    {
                        satisfiable = false;
                        break;
                    }
                }

                if (!satisfiable)
                    continue;

                // Most parameters wins; among equals, the one that takes more of the named arguments.
                if (targets.Length > bestCount || (targets.Length == bestCount && named > bestNamed))
                {
                    best = constructor;
                    bestCount = targets.Length;
                    bestNamed = named;
                }
            }
            return best;
        }

        private object ResolveArgument(ParameterInfo target, IParameter[] parameters)
        {
            IParameter argument = FindArgument(target, parameters);
            if (argument != null)
                return argument.Value;

            // Named arguments belong to the requested type only; its dependencies resolve without them.
            object instance;
            if (TryResolve(target.ParameterType, NoParameters, out instance))
                return instance;

            return target.DefaultValue;
        }

        private static IParameter FindArgument(ParameterInfo target, IParameter[] parameters)
        {
            return parameters.FirstOrDefault(p => p is ConstructorArgument
                                                  && string.Equals(p.Name, target.Name, StringComparison.Ordinal));
        }
    }
}
