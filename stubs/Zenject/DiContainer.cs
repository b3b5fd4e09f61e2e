// Stand-in for Zenject's container: bindings by contract type, constructor and [Inject] member
// injection, single instances.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private readonly Dictionary<Type, Binding> bindings = new Dictionary<Type, Binding>();
        private readonly List<Binding> nonLazy = new List<Binding>();

        public DiContainer()
        {
            BindInstance(this);
        }

        public BindingBuilder Bind<TContract>() => Bind(typeof(TContract));

        public BindingBuilder Bind(params Type[] contracts)
        {
            var binding = new Binding(this, contracts[0]);
            foreach (var contract in contracts)
                bindings[contract] = binding;
            return new BindingBuilder(binding);
        }

        public BindingBuilder BindInstance<TContract>(TContract instance) => Bind<TContract>().FromInstance(instance);


        public TContract Resolve<TContract>() => (TContract) Resolve(typeof(TContract));

        public object Resolve(Type contract)
        {
            if (!bindings.TryGetValue(contract, out var binding))
                throw new ZenjectException($"Unable to resolve '{contract.FullName}': nothing is bound to it");
            return binding.Get();
        }

        /// <summary>Creates every binding marked NonLazy.</summary>
        public void ResolveNonLazy()
        {
            foreach (var binding in nonLazy) binding.Get();
        }

        /// <summary>Fills the [Inject] fields and properties of the object and calls its [Inject] methods.</summary>
        public void Inject(object target)
        {
            for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (var field in type.GetFields(flags).Where(f => f.IsDefined(typeof(InjectAttribute))))
                    field.SetValue(target, Resolve(field.FieldType));
                foreach (var property in type.GetProperties(flags).Where(p => p.IsDefined(typeof(InjectAttribute))))
                    property.SetValue(target, Resolve(property.PropertyType));
                foreach (var method in type.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute))))
                    method.Invoke(target, method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            }
        }

        /// <summary>Injects every component of the object and of its children.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var component in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                Inject(component);
        }

        internal object Instantiate(Type concrete)
        {
            var constructor = concrete.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var instance = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            Inject(instance);
            return instance;
        }

        internal void AddNonLazy(Binding binding) => nonLazy.Add(binding);
    }

    public class Binding
    {
        internal readonly DiContainer Container;
        private object instance;

        internal Type Concrete;

        internal Binding(DiContainer container, Type concrete)
        {
            Container = container;
            Concrete = concrete;
        }

        internal void SetInstance(object value) => instance = value;

        internal object Get() => instance ??= Container.Instantiate(Concrete);
    }

    /// <summary>Chains the steps of a binding; each one returns the same builder.</summary>
    public class BindingBuilder
    {
        private readonly Binding binding;

        internal BindingBuilder(Binding binding)
        {
            this.binding = binding;
        }

        public BindingBuilder To<TConcrete>()
        {
            binding.Concrete = typeof(TConcrete);
            return this;
        }

        public BindingBuilder FromInstance(object instance)
        {
            binding.SetInstance(instance);
            return this;
        }

        /// <summary>
        /// Does nothing: every binding here already keeps one instance, whereas Zenject's default
        /// scope makes a new one on each resolve.
        /// </summary>
        public BindingBuilder AsSingle() => this;

        public BindingBuilder AsCached() => this;

        public BindingBuilder NonLazy()
        {
            binding.Container.AddNonLazy(binding);
            return this;
        }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
