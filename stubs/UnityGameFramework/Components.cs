// Replacement for the framework's Unity runtime (UnityGameFramework.Runtime): the event and entity
// components and the entity logic base. SoundComponent and UIComponent are plain stand-ins for the
// audio device and the screen: they keep what they were asked to play and open.
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Event;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class EventComponent
    {
        private readonly Dictionary<int, List<EventHandler<GameEventArgs>>> handlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();
        private readonly Queue<KeyValuePair<object, GameEventArgs>> queued = new Queue<KeyValuePair<object, GameEventArgs>>();

        public EventComponent()
        {
            PlayerLoop.AddUpdate(elapseSeconds => DispatchQueued());
        }

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            List<EventHandler<GameEventArgs>> list;
            if (!handlers.TryGetValue(id, out list))
            {
                handlers.Add(id, list = new List<EventHandler<GameEventArgs>>());
            }
            list.Add(handler);
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            List<EventHandler<GameEventArgs>> list;
            if (handlers.TryGetValue(id, out list)) list.Remove(handler);
        }

        /// <summary>Queues the event for the next frame.</summary>
        public void Fire(object sender, GameEventArgs e)
        {
            queued.Enqueue(new KeyValuePair<object, GameEventArgs>(sender, e));
        }

        /// <summary>Hands the event to its handlers at once, then releases it to the pool.</summary>
        public void FireNow(object sender, GameEventArgs e)
        {
            List<EventHandler<GameEventArgs>> list;
            if (handlers.TryGetValue(e.Id, out list))
            {
                foreach (EventHandler<GameEventArgs> handler in list.ToArray())
                {
                    // A handler that an earlier one unsubscribed is not called.
                    if (list.Contains(handler)) handler(sender, e);
                }
            }
            ReferencePool.Release(e);
        }

        private void DispatchQueued()
        {
            while (queued.Count > 0)
            {
                KeyValuePair<object, GameEventArgs> next = queued.Dequeue();
                FireNow(next.Key, next.Value);
            }
        }
    }

    /// <summary>Shows and hides entities and updates the shown ones every frame.</summary>
    public sealed class EntityComponent
    {
        private readonly Dictionary<int, EntityLogic> entities = new Dictionary<int, EntityLogic>();

        public EntityComponent()
        {
            PlayerLoop.AddUpdate(UpdateEntities);
        }

        /// <summary>Gives the object of an asset by its name, or null; the host sets it.</summary>
        public Func<string, GameObject> AssetLoader { get; set; }

        /// <summary>Shows a T on the asset's object (an empty one of that name if unknown), calling OnShow.</summary>
        public void ShowEntity<T>(int entityId, string entityAssetName, object userData) where T : EntityLogic, new()
        {
            GameObject instance = AssetLoader?.Invoke(entityAssetName) ?? new GameObject(entityAssetName);
            T logic = instance.AddComponent<T>();
            entities.Add(entityId, logic);
            logic.OnShow(userData);
        }

        public bool HasEntity(int entityId)
        {
            return entities.ContainsKey(entityId);
        }

        public EntityLogic GetEntity(int entityId)
        {
            EntityLogic logic;
            entities.TryGetValue(entityId, out logic);
            return logic;
        }

        public EntityLogic[] GetAllLoadedEntities()
        {
            return entities.Values.ToArray();
        }

        /// <summary>Hides a shown entity, calling OnHide.</summary>
        public void HideEntity(int entityId)
        {
            EntityLogic logic = entities[entityId];
            entities.Remove(entityId);
            logic.OnHide(null);
        }

        private void UpdateEntities(float elapseSeconds)
        {
            foreach (KeyValuePair<int, EntityLogic> entity in entities.ToArray())
            {
                if (entities.ContainsKey(entity.Key)) entity.Value.OnUpdate(elapseSeconds, elapseSeconds);
            }
        }
    }

    /// <summary>The script of an entity: active while shown.</summary>
    public abstract class EntityLogic : MonoBehaviour
    {
        public Transform CachedTransform
        {
            get { return transform; }
        }

        protected internal virtual void OnShow(object userData)
        {
            gameObject.SetActive(true);
        }

        protected internal virtual void OnHide(object userData)
        {
            gameObject.SetActive(false);
        }

        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }
    }

    public sealed class SoundComponent
    {
        /// <summary>The sound assets played, in order.</summary>
        public List<string> PlayedSounds { get; } = new List<string>();

        public void PlaySound(string soundAssetName)
        {
            PlayedSounds.Add(soundAssetName);
        }
    }

    public sealed class UIComponent
    {
        /// <summary>The forms opened, each with its data, in order.</summary>
        public List<KeyValuePair<string, object>> OpenedForms { get; } = new List<KeyValuePair<string, object>>();

        public void OpenUIForm(string uiFormAssetName, object userData)
        {
            OpenedForms.Add(new KeyValuePair<string, object>(uiFormAssetName, userData));
        }
    }
}
