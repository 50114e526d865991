using UnityEngine;
using UnityGameFramework.Runtime;

namespace SupperHero
{
    /// <summary>
    /// The framework components that the game calls.
    /// </summary>
    public static class GameEntry
    {
        public static EventComponent Event { get; } = new EventComponent();

        public static EntityComponent Entity { get; } = new EntityComponent();

        public static SoundComponent Sound { get; } = new SoundComponent();

        public static UIComponent UI { get; } = new UIComponent();
    }

    /// <summary>
    /// The game's shortcuts on the framework and the engine.
    /// </summary>
    public static class GameExtension
    {
        private static int serialId;

        /// <summary>
        /// A fresh id for an entity without one of its own; negative, so it never meets a data id.
        /// </summary>
        public static int GenerateSerialId(this EntityComponent entityComponent)
        {
            return --serialId;
        }

        public static void ShowBullet(this EntityComponent entityComponent, BulletData data)
        {
            entityComponent.ShowEntity<Bullet>(data.Id, "Bullet", data);
        }

        public static void PlaySoundWav(this SoundComponent soundComponent, int soundId)
        {
            soundComponent.PlaySound("Sounds/" + soundId + ".wav");
        }

        public static void PlaySoundMp3(this SoundComponent soundComponent, int soundId)
        {
            soundComponent.PlaySound("Sounds/" + soundId + ".mp3");
        }

        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component, new()
        {
            return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        }
    }
}
