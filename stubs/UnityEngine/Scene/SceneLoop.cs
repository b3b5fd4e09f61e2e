// Stand-in for the engine's scene model: the scene's part of the frame loop (callbacks, coroutines, Invoke, destroys).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("UniTask")]
[assembly: InternalsVisibleTo("UniRx")]

namespace UnityEngine
{
    /// <summary>EngineLoop.RunFrame calls the passes in the engine's order; everything runs on the loop thread.</summary>
    internal static class SceneLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly ConcurrentDictionary<Type, int> orders = new ConcurrentDictionary<Type, int>();
        private static readonly ConcurrentDictionary<(Type, string), MethodInfo> methods = new ConcurrentDictionary<(Type, string), MethodInfo>();

        static SceneLoop()
        {
            Application.quitting += () =>
            {
                foreach (var b in behaviours.ToArray())
                {
                    if (!b.destroyed && b.owner.IsLive) Send(b, "OnApplicationQuit");
                }
            };
        }

        internal readonly struct PendingInvoke
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public readonly float due;
            public readonly int frame;

            public PendingInvoke(MonoBehaviour target, string method, float due, int frame)
            {
                this.target = target;
                this.method = method;
                this.due = due;
                this.frame = frame;
            }
        }

        /// <summary>Brings every MonoBehaviour under the object in line with its state: Awake, OnEnable, OnDisable.</summary>
        internal static void Sync(GameObject go)
        {
            foreach (var node in go.Subtree())
            {
                foreach (var component in node.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour) Sync(behaviour);
                }
            }
        }

        internal static void Sync(MonoBehaviour b)
        {
            if (b.destroyed || b.owner == null) return;
            if (!b.awoken && b.owner.IsLive)
            {
                b.awoken = true;
                Register(b);
                Send(b, "Awake");
            }
            var live = !b.destroyed && b.owner.IsLive;
            var on = live && b.awoken && b.enabled;
            if (on && !b.enableCalled)
            {
                b.enableCalled = true;
                Send(b, "OnEnable");
            }
            else if (!on && b.enableCalled)
            {
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
            if (!live) StopCoroutines(b);
        }

        private static void Register(MonoBehaviour b)
        {
            var order = ExecutionOrder(b.GetType());
            var index = behaviours.FindIndex(other => ExecutionOrder(other.GetType()) > order);
            if (index < 0) behaviours.Add(b);
            else behaviours.Insert(index, b);
        }

        private static int ExecutionOrder(Type type) =>
            orders.GetOrAdd(type, t => t.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0);

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == b) coroutine.Finish();
            }
        }

        internal static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || !b.enableCalled || b.destroyed) continue;
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine && b.owner.IsLive) b.StartCoroutine(routine);
            }
        }

        internal static void RunUpdates(string callback)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && b.enableCalled && !b.destroyed) Send(b, callback);
            }
        }

        internal static void RunInvokes()
        {
            foreach (var pending in invokes.ToArray())
            {
                if (pending.due > Time.time || pending.frame >= Time.frameCount) continue;
                invokes.Remove(pending);
                if (pending.target.destroyed) continue;
                if (Find(pending.target.GetType(), pending.method) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + pending.target.GetType().Name + "." + pending.method + " couldn't be called.");
                    continue;
                }
                Send(pending.target, pending.method);
            }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.Ready(endOfFrame)) coroutine.Step();
            }
            coroutines.RemoveAll(c => c.IsDone);
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed || destroyQueue.Contains(obj)) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            destroyQueue.Add(obj);
        }

        internal static void RunDestroys()
        {
            for (var round = 0; destroyQueue.Count > 0 && round < 100; round++)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyObject(go);
                    break;
                case Component component:
                    TearDown(new[] {component});
                    component.owner?.components.Remove(component);
                    break;
                default:
                    Send(obj, "OnDisable");
                    Send(obj, "OnDestroy");
                    obj.destroyed = true;
                    break;
            }
        }

        /// <summary>OnDisable then OnDestroy for the whole subtree; then it leaves its parent and reads as null.</summary>
        private static void DestroyObject(GameObject go)
        {
            var nodes = go.Subtree();
            TearDown(nodes.SelectMany(n => n.components).ToArray());
            var t = go.transform;
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            else roots.Remove(go);
            foreach (var node in nodes)
            {
                node.destroyed = true;
                foreach (var component in node.components) component.destroyed = true;
            }
            foreach (var node in nodes) node.RaiseDestroyed();
        }

        private static void TearDown(Component[] components)
        {
            var scripts = components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToArray();
            foreach (var b in scripts)
            {
                if (!b.enableCalled) continue;
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
            foreach (var b in scripts)
            {
                if (b.awoken) Send(b, "OnDestroy");
            }
            foreach (var b in scripts)
            {
                StopCoroutines(b);
                invokes.RemoveAll(i => i.target == b);
                behaviours.Remove(b);
            }
            foreach (var component in components) component.destroyed = true;
        }

        /// <summary>Sends a message to the object's MonoBehaviours that are enabled and live.</summary>
        internal static void SendToEnabled(GameObject go, string message)
        {
            foreach (var component in go.components.ToArray())
            {
                if (component is MonoBehaviour b && b.enableCalled && !b.destroyed) Send(b, message);
            }
        }

        /// <summary>Calls the parameterless method of that name (any visibility, most derived first); exceptions are logged.</summary>
        internal static object Send(Object target, string message)
        {
            var method = Find(target.GetType(), message);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static MethodInfo Find(Type type, string name) => methods.GetOrAdd((type, name), key =>
        {
            for (var t = key.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                var method = t.GetMethod(key.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (method != null) return method;
            }
            return null;
        });

        /// <summary>Scene objects (not prefab assets), depth first from the roots in order.</summary>
        internal static IEnumerable<GameObject> AllObjects(bool includeInactive) =>
            roots.ToArray().SelectMany(root => root.Subtree(includeInactive));
    }
}
