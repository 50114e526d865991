/*
 * Base fixture for the player tests: the constructor builds the placeholder scene, subscribes
 * Record to every player event id, clears recorded sounds and opened forms, shows player 1 and
 * runs one frame. Helpers then drive the player by firing events and stepping PlayerLoop frames,
 * while Fired collects a description of each player event raised. Dispose unsubscribes, hides
 * every loaded entity and runs one frame.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using SupperHero.Example;
using UnityEngine;
using UnityGameFramework.Runtime;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SupperHero.Tests
{
    /// <summary>
    /// Shows player 1 on the example's scene, runs its first frame, and hides everything after the test.
    /// </summary>
    public abstract class PlayerTest : IDisposable
    {
        protected readonly List<string> Fired = new List<string>();
        protected readonly PlayerData Data = PlaceholderScene.NewPlayerData(1, Vector3.up);
        protected readonly Player Player;
        protected readonly Animator Animator;

        protected PlayerTest()
        {
            PlaceholderScene.Build();
            Camera.main.transform.position = new Vector3(0, 5, -5);
            PlaceholderScene.Joystick.axisY.axisValue = 0;
            // Subscribing before the player is shown means events raised while it starts up are
            // also recorded.
            foreach (int id in Program.PlayerEventIds) GameEntry.Event.Subscribe(id, Record);
            GameEntry.Sound.PlayedSounds.Clear();
            GameEntry.UI.OpenedForms.Clear();
            Player = PlaceholderScene.ShowPlayer(Data);
            Animator = AnimatorAt("Model");
            Frames(1);
            // The startup frame's events are dropped, so Fired holds only the events a test
            // causes.
            Fired.Clear();
        }

        public void Dispose()
        {
            foreach (int id in Program.PlayerEventIds) GameEntry.Event.Unsubscribe(id, Record);
            // The frame that follows lets these hides take effect before the next test builds its
            // scene.
            foreach (EntityLogic entity in GameEntry.Entity.GetAllLoadedEntities()) GameEntry.Entity.HideEntity(((Entity)entity).Id);
            Frames(1);
        }

        protected static void Frames(int count, float seconds = 0.1f)
        {
            // Each frame advances by the given step, so Frames(3) with the default moves time 0.3
            // seconds.
            for (int i = 0; i < count; i++) PlayerLoop.RunFrame(seconds);
        }

        /// <summary>
        /// Fires the event as the input does, and runs the frame that hands it on.
        /// </summary>
        protected static void Fire<T>() where T : GameEventArgs, new()
        {
            // The pooled instance is fired without filling, so it carries only its default fields.
            Fire(ReferencePool.Acquire<T>());
        }

        protected static void Fire(GameEventArgs e)
        {
            GameEntry.Event.Fire(null, e);
            Frames(1);
        }

        protected static void Fly(int flyIndex)
        {
            PlayerFlyEventArgs e = ReferencePool.Acquire<PlayerFlyEventArgs>();
            // The fly index is filled in before firing, unlike the parameterless Fire.
            e.Fill(flyIndex);
            Fire(e);
        }

        protected Animator AnimatorAt(string path)
        {
            return Player.transform.Find(path).GetComponent<Animator>();
        }

        protected void Message(string path, string function, object value = null)
        {
            // When value is omitted, the message is sent with null.
            Player.transform.Find(path).gameObject.SendMessage(function, value);
        }

        // Within 0.15: the camera follow stops within 0.1 of its target.
        protected static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.15f, expected + " != " + actual);
        }

        private void Record(object sender, GameEventArgs e)
        {
            Fired.Add(Program.Describe(e));
        }
    }
}
