// The host's part: shows the player on the placeholder scene and plays the engine's part for typed
// commands, one a line, printing after each what came back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GameFramework;
using GameFramework.Event;
using UnityEngine;

namespace SupperHero.Example
{
    public static class Program
    {
        /// <summary>
        /// Seconds of game time that one simulated frame advances. A fired input runs one frame,
        /// and "frames 5" runs five, which is 0.5 s in all.
        /// </summary>
        private const float FrameSeconds = 0.1f;
        /// <summary>
        /// Help text for the commands that the switch in Run handles. It is printed after the
        /// Inputs keys when a command is unknown.
        /// </summary>
        private const string Commands = "fly <index>, frames <count>, damage <hp>, buff <type>, water, anim <path> <function> [value],"
            + " state <layer> <state>, axis <value>, place <x> <y> <z>, target";

        /// <summary>
        /// The events that a player fires.
        /// </summary>
        public static readonly int[] PlayerEventIds = { PlayerHpChangeEventArgs.EventId, PlayerJumpToGroundEventArgs.EventId, PlayerFlyingToGroundEventArgs.EventId, GameOverEventArgs.EventId, PlayerSlowDownEventArgs.EventId };

        /// <summary>
        /// Commands that fire an input event with no payload. Each value is a method group that
        /// runs on every lookup, so each use acquires its own args object, reused from the pool
        /// when one is free.
        /// </summary>
        private static readonly Dictionary<string, Func<GameEventArgs>> Inputs = new Dictionary<string, Func<GameEventArgs>>
        {
            { "jump", ReferencePool.Acquire<PlayerJumpEventArgs> },
            { "up", ReferencePool.Acquire<PlayerUpEventArgs> },
            { "down", ReferencePool.Acquire<PlayerDownEventArgs> },
            { "attack1", ReferencePool.Acquire<PlayerAttack1EventArgs> },
            { "attack2", ReferencePool.Acquire<PlayerAttack2EventArgs> },
            { "skill1", ReferencePool.Acquire<PlayerSkill1EventArgs> },
            { "skill2", ReferencePool.Acquire<PlayerSkill2EventArgs> },
            { "skill3", ReferencePool.Acquire<PlayerSkill3EventArgs> },
            { "gameover", ReferencePool.Acquire<GameOverEventArgs> },
            { "success", ReferencePool.Acquire<GameSuccessEventArgs> },
            { "restart", ReferencePool.Acquire<RestartGameEventArgs> },
            { "menu", ReferencePool.Acquire<ReturnToMenuEventArgs> },
        };

        /// <summary>
        /// Report reads HP and MaxHP from this object, the same one the player was shown with.
        /// </summary>
        private static PlayerData data;
        private static Player player;
        /// <summary>
        /// Ids that were loaded at the last Report. They are diffed against the current ids so that
        /// only changes are printed.
        /// </summary>
        private static int[] shown = new int[0];
        /// <summary>
        /// sounds and forms count the played sounds and opened forms already printed, so each
        /// Report prints only the newer ones.
        /// </summary>
        private static int sounds;
        private static int forms;

        public static void Main()
        {
            // Must come first, since Build installs the loader that makes the "Player" asset
            // showable.
            PlaceholderScene.Build();
            // Subscribing before the player is shown means any event it fires while being shown is
            // printed too.
            foreach (int id in PlayerEventIds)
            {
                // The handler casts the sender to Entity, so these events are expected to come
                // from the firing entity.
                GameEntry.Event.Subscribe(id, (sender, e) => Console.WriteLine("event " + Describe(e) + " from " + ((Entity)sender).Id));
            }
            data = PlaceholderScene.NewPlayerData(1, Vector3.up);
            player = PlaceholderScene.ShowPlayer(data);
            Report();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // A blank or all-space line gives no args and is skipped, with no echo and no
                // Report.
                string[] args = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (args.Length == 0) continue;
                Console.WriteLine("> " + line);
                try
                {
                    if (!Run(args)) Console.WriteLine("unknown command " + args[0] + "; commands: " + string.Join(", ", Inputs.Keys) + ", " + Commands);
                }
                catch (Exception e)
                {
                    // Catches a missing argument, a bad number or an unfound path so the loop
                    // keeps going. GetBaseException shows the innermost message.
                    Console.WriteLine("bad command: " + e.GetBaseException().Message);
                }
                // Runs after every non-blank line, including unknown or failed commands.
                Report();
            }
        }

        /// <summary>
        /// The name and values of one of those events.
        /// </summary>
        public static string Describe(GameEventArgs e)
        {
            string name = e.GetType().Name.Replace("EventArgs", string.Empty);
            // The invariant culture keeps a dot in the ratio, for example "PlayerHpChange 90 100
            // 0.9".
            if (e is PlayerHpChangeEventArgs hp) return FormattableString.Invariant($"{name} {hp.HP} {hp.MaxHP} {hp.HPRatio}");
            if (e is PlayerJumpToGroundEventArgs jump) return name + " " + jump.IsJump;
            if (e is PlayerFlyingToGroundEventArgs fly) return name + " " + fly.IsFly + " " + fly.FlyIndex;
            return name;
        }

        private static bool Run(string[] args)
        {
            Func<GameEventArgs> input;
            // Input names are checked before the switch, so an input name shadows any case with
            // the same name.
            if (Inputs.TryGetValue(args[0], out input))
            {
                FireAndRunFrame(input());
                return true;
            }
            switch (args[0])
            {
                case "fly":
                    PlayerFlyEventArgs fly = ReferencePool.Acquire<PlayerFlyEventArgs>();
                    fly.Fill(int.Parse(args[1]));
                    FireAndRunFrame(fly);
                    break;
                case "frames":
                    // Runs frames without firing anything. A count of zero or below runs none.
                    for (int i = int.Parse(args[1]); i > 0; i--) PlayerLoop.RunFrame(FrameSeconds);
                    break;
                case "damage":
                    // Applies the damage with no attacker and with the hit reaction on.
                    player.OnApplyDamage(null, int.Parse(args[1]), true);
                    break;
                case "buff":
                    // The buff name must match a StagePropertyType member exactly, for example
                    // "buff IgnoreDefense".
                    player.AddProperty((StagePropertyType)Enum.Parse(typeof(StagePropertyType), args[1]));
                    break;
                case "water":
                    // Passes the water pool's collider to the player object's OnTriggerEnter
                    // handlers, as if it had entered the pool.
                    player.gameObject.SendMessage("OnTriggerEnter", PlaceholderScene.Water);
                    break;
                case "anim":
                    // The path is relative to the player. For example, "anim Model
                    // ShowPunch1Effect 1" sends int 1 to that method on Model's components.
                    player.transform.Find(args[1]).gameObject.SendMessage(args[2], AnimationEventValue(args));
                    break;
                case "state":
                    // Arguments come as layer then state, while Play takes state then layer, so
                    // "state 0 Idle" plays Idle on layer 0.
                    Animator(player, "Model").Play(args[2], int.Parse(args[1]));
                    break;
                case "axis":
                    // Only the Y axis is set, and it keeps that value until the next axis command.
                    PlaceholderScene.Joystick.axisY.axisValue = Number(args[1]);
                    break;
                case "place":
                    player.CachedTransform.position = new Vector3(Number(args[1]), Number(args[2]), Number(args[3]));
                    break;
                case "target":
                    PlaceholderScene.ShowTarget();
                    break;
                default:
                    return false;
            }
            return true;
        }

        private static void FireAndRunFrame(GameEventArgs e)
        {
            // Fired with a null sender, and then one frame runs so the player can react before
            // Report.
            GameEntry.Event.Fire(null, e);
            PlayerLoop.RunFrame(FrameSeconds);
        }

        /// <summary>
        /// None, an int, or an AnimationEvent with a float or string and an int.
        /// </summary>
        private static object AnimationEventValue(string[] args)
        {
            // Three args give no value and four give an int. "anim Model AttackedEnemy 2.5 3"
            // gives float 2.5, string "2.5" and int 3.
            if (args.Length == 3) return null;
            if (args.Length == 4) return int.Parse(args[3]);
            float number;
            // A non-numeric fourth argument leaves the float at 0. "Fly 1" gives float 0, string
            // "Fly" and int 1.
            float.TryParse(args[3], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            return new AnimationEvent { floatParameter = number, stringParameter = args[3], intParameter = int.Parse(args[4]) };
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static Animator Animator(Player owner, string path)
        {
            return owner.transform.Find(path).GetComponent<Animator>();
        }

        private static void Report()
        {
            // The Except calls yield the ids newly shown and the ids hidden since the last Report.
            int[] now = GameEntry.Entity.GetAllLoadedEntities().Cast<Entity>().Select(entity => entity.Id).ToArray();
            Print("shown", now.Except(shown));
            Print("hidden", shown.Except(now));
            shown = now;
            Print("sound", GameEntry.Sound.PlayedSounds.Skip(sounds));
            sounds = GameEntry.Sound.PlayedSounds.Count;
            // Each new form's value is read as TooltipData and printed as its text and seconds,
            // for example "Hit 2s".
            Print("tooltip", GameEntry.UI.OpenedForms.Skip(forms).Select(form => ((TooltipData)form.Value).Text + " " + ((TooltipData)form.Value).Time + "s"));
            forms = GameEntry.UI.OpenedForms.Count;
            Print("triggers", Animator(player, "Model").triggers);
            // Cleared after printing so the next Report shows only triggers set since this one.
            Animator(player, "Model").triggers.Clear();
            foreach (string path in new[] { "Model", "Model/Bip001/Ring", "FlyRing" })
            {
                Print("states of " + path, Animator(player, path).states.Select(state => state.Key + ":" + state.Value));
            }
            Console.WriteLine("player " + player.CachedTransform.position + " HP " + data.HP + "/" + data.MaxHP);
        }

        private static void Print<T>(string label, IEnumerable<T> items)
        {
            string text = string.Join(", ", items);
            // An empty sequence joins to "", so nothing is printed for it.
            if (text.Length > 0) Console.WriteLine(label + " " + text);
        }
    }
}
