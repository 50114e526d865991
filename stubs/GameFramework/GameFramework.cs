// Replacement for the Game Framework library (namespaces GameFramework and GameFramework.Event):
// the reference pool, the log and the base of events.
using System;
using System.Collections.Generic;

namespace GameFramework
{
    public interface IReference
    {
        void Clear();
    }

    public static class ReferencePool
    {
        private static readonly Dictionary<Type, Stack<IReference>> free = new Dictionary<Type, Stack<IReference>>();

        /// <summary>A released T when there is one, else a new one.</summary>
        public static T Acquire<T>() where T : class, IReference, new()
        {
            Stack<IReference> stack;
            return free.TryGetValue(typeof(T), out stack) && stack.Count > 0 ? (T)stack.Pop() : new T();
        }

        /// <summary>Clears the reference and keeps it for the next Acquire.</summary>
        public static void Release(IReference reference)
        {
            reference.Clear();
            Stack<IReference> stack;
            if (!free.TryGetValue(reference.GetType(), out stack))
            {
                free.Add(reference.GetType(), stack = new Stack<IReference>());
            }
            stack.Push(reference);
        }
    }

    public static class Log
    {
        public static void Warning(string message)
        {
            Console.Error.WriteLine("[Warning] " + message);
        }
    }
}

namespace GameFramework.Event
{
    /// <summary>An event of the game, subscribed and fired under its Id.</summary>
    public abstract class GameEventArgs : EventArgs, IReference
    {
        public abstract int Id { get; }

        public abstract void Clear();
    }
}
