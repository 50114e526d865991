// Plain stand-in for the Unity engine's frame loop (UnityEngine): one call runs one frame, first the
// updates that the framework adds, then the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<Action<float>> updates = new List<Action<float>>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Routine> started = new List<Routine>();

        public static void AddUpdate(Action<float> update)
        {
            updates.Add(update);
        }

        /// <summary>Runs a frame. A coroutine started in it waits for the next; one whose object is inactive stops.</summary>
        public static void RunFrame(float deltaTime)
        {
            foreach (Action<float> update in updates.ToArray())
            {
                update(deltaTime);
            }
            foreach (Routine routine in routines.ToArray())
            {
                routine.Wait -= deltaTime;
                if (!routine.Owner.gameObject.activeInHierarchy || routine.Wait <= 0f && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
            routines.AddRange(started);
            started.Clear();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { Owner = owner, Body = body };
            if (Advance(routine)) started.Add(routine);
        }

        private static bool Advance(Routine routine)
        {
            if (!routine.Body.MoveNext()) return false;
            WaitForSeconds wait = routine.Body.Current as WaitForSeconds;
            routine.Wait = wait == null ? 0f : wait.seconds;
            return true;
        }

        private sealed class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public float Wait;
        }
    }

    /// <summary>Yielded by a coroutine to wait that many seconds of frame time.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
