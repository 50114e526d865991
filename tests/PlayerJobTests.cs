/*
 * Checks each job of the player by driving it through the engine and framework classes under
 * stubs: game events fired at it, animation-event messages sent to its child objects, and frames
 * of the player loop run with a chosen step. Results are read back from what those classes record,
 * such as the animator's triggers, floats and layer states, the played sounds, the opened forms
 * and the shown entities. These are checked together with the event strings collected in Fired and
 * the player's data. EventComponent.Fire holds an event until the next frame's update, so checks
 * on such events follow a run of frames.
 */
using System.Linq;
using SupperHero.Example;
using UnityEngine;
using Xunit;

namespace SupperHero.Tests
{
    /// <summary>
    /// One test for each job of the player, and the rules they rest on.
    /// </summary>
    public class PlayerJobTests : PlayerTest
    {
        [Fact]
        public void ShowPlacesThePlayerAndItsHpArrivesWithTheNextFrame()
        {
            // The target is read back as entity 2 at its data's position, with its
            // ProjectorShadowDummy child on the projector layer at scale 2. Fired stays empty
            // until one frame runs and then holds the HP event with 100 of 100 and ratio 1.
            PlayerData target = PlaceholderScene.ShowTarget();
            Player shown = (Player)GameEntry.Entity.GetEntity(2);
            Near(target.Position, shown.CachedTransform.position);
            Transform shadow = shown.GetComponentInChildren<ProjectorShadowDummy>().transform;
            Assert.Equal(Constant.Layer.GlobalProjectorLayer, shadow.gameObject.layer);
            Near(Vector3.one * 2, shadow.localScale);
            Assert.Empty(Fired);
            Frames(1);
            Assert.Equal(new[] { "PlayerHpChange 100 100 1" }, Fired);
        }

        [Fact]
        public void FramesEaseTheCameraAimAtTheMonsterAndDriveTheJoystick()
        {
            ETCJoystick joystick = PlaceholderScene.Joystick;
            // A half push forward: after twelve frames the animator's MoveSpeed float reads the
            // same 0.5, and the joystick's axis speeds carry the data's rotate and move speeds.
            joystick.axisY.axisValue = 0.5f;
            Frames(12);
            Near(new Vector3(0, 1.15f, 0.4f), Camera.main.transform.position);
            Near(new Vector3(7, 3, 0), new Vector3(joystick.followDistance, joystick.followHeight, 0));
            Near(PlaceholderScene.Monster.transform.position, BornPointUtility.SightPoint);
            Near(Data.Position, BornPointUtility.PlayerPosition);
            Assert.Equal(new[] { Data.RotateSpeed, Data.MoveSpeed, 0.5f, 60 }, new[] { joystick.axisX.speed, joystick.axisY.speed, Animator.GetFloat("MoveSpeed"), PlaceholderScene.JumpButton.axis.gravity });
            // With layer 1 in Attack1 and flight with index 1, the forward speed and the jump
            // button's gravity, 60 before, both drop to 0.
            Animator.Play("Attack1", 1);
            Fly(1);
            Assert.Equal(new[] { 0f, 0f }, new[] { joystick.axisY.speed, PlaceholderScene.JumpButton.axis.gravity });
        }

        [Fact]
        public void SightFallsBackToSightEndWhenNoMonsterIsAhead()
        {
            // At (5, 1, 0) no monster is on the sight line, so after a frame the sight point
            // equals the world position of the SightEnd child.
            Player.CachedTransform.position = new Vector3(5, 1, 0);
            Frames(1);
            Near(Player.transform.Find("SightEnd").position, BornPointUtility.SightPoint);
        }

        [Fact]
        public void JumpIgnoresASecondJumpAndLandsOnTheThirdGroundedUpdate()
        {
            // Two jumps in a row give one Jump trigger and one PlayerJumpToGround True event;
            // after one frame the False event is the last one.
            Fire<PlayerJumpEventArgs>();
            Fire<PlayerJumpEventArgs>();
            Assert.Equal(new[] { "Jump" }, Animator.triggers);
            Assert.Equal(new[] { "PlayerJumpToGround True" }, Fired);
            Frames(1);
            Assert.Equal("PlayerJumpToGround False", Fired.Last());
        }

        [Fact]
        public void FlyShowsTheAircraftAndASecondFlyLands()
        {
            // The first flight with index 1 sets the ring's animator to Show on layer 0; the
            // second lands, firing the False event, adding FlyToDown and returning the ring to
            // Hide.
            Fly(1);
            Assert.Equal("Show", AnimatorAt("Model/Bip001/Ring").states[0]);
            Fly(1);
            Assert.Equal(new[] { "PlayerFlyingToGround True 1", "PlayerFlyingToGround False 1" }, Fired);
            Assert.Equal(new[] { "Fly", "FlyToDown" }, Animator.triggers);
            Assert.Equal("Hide", AnimatorAt("Model/Bip001/Ring").states[0]);
        }

        [Fact]
        public void FlyWithAnotherIndexTogglesFlightWithoutAnAircraft()
        {
            // Index 3 still reports flight with its index but sets no trigger on the body's
            // animator.
            Fly(3);
            Assert.Equal(new[] { "PlayerFlyingToGround True 3" }, Fired);
            Assert.Empty(Animator.triggers);
        }

        [Fact]
        public void UpAndDownMoveOnlyInFlightWithinTheFlyHeights()
        {
            // On the ground an Up event leaves y at 1. In flight, five Ups and then five Downs end
            // exactly on the fly heights, so each move is held to that range rather than
            // overshooting it.
            Fire<PlayerUpEventArgs>();
            Assert.Equal(1f, Player.CachedTransform.position.y);
            Fly(1);
            for (int i = 0; i < 5; i++) Fire<PlayerUpEventArgs>();
            Assert.Equal(Data.MaxFlyHeight, Player.CachedTransform.position.y);
            for (int i = 0; i < 5; i++) Fire<PlayerDownEventArgs>();
            Assert.Equal(Data.MinFlyHeight, Player.CachedTransform.position.y);
        }

        [Fact]
        public void MeleeClipDamagesTheTargetAheadLeavingDefenseOutWhenIgnored()
        {
            PlayerData target = PlaceholderScene.ShowTarget();
            Fire<PlayerAttack1EventArgs>();
            Assert.Equal(new[] { "Attack1" }, Animator.triggers);
            // Against the target's 100 HP, the first hit removes 5 with defense counted; after
            // IgnoreDefense is added, the same hit removes 10, from 95 to 85.
            AnimationEvent hit = new AnimationEvent { floatParameter = 2, intParameter = 1 };
            Message("Model", "AttackedEnemy", hit);
            Assert.Equal(95, target.HP);
            Player.AddProperty(StagePropertyType.IgnoreDefense);
            Message("Model", "AttackedEnemy", hit);
            Assert.Equal(85, target.HP);
        }

        [Fact]
        public void ShootShowsABulletAndASoundForEachWeaponPoint()
        {
            Fire<PlayerAttack2EventArgs>();
            // Bullets match the WeaponPoints one for one, in order and position, each with a
            // negative id, type 25 and the player as owner; the sound list holds two plays of the
            // same sound.
            Bullet[] bullets = GameEntry.Entity.GetAllLoadedEntities().OfType<Bullet>().ToArray();
            Assert.Equal(Player.GetComponentsInChildren<WeaponPoint>().Select(point => point.transform.position), bullets.Select(bullet => bullet.CachedTransform.position));
            Assert.All(bullets, bullet => Assert.True(bullet.Id < 0 && bullet.Data.TypeId == 25 && bullet.Data.Player == Player));
            Assert.Equal(new[] { "Sounds/13.wav", "Sounds/13.wav" }, GameEntry.Sound.PlayedSounds);
        }

        [Fact]
        public void SkillsTriggerAndTheirClipsSwitchTheEffects()
        {
            Fire<PlayerSkill1EventArgs>();
            Fire<PlayerSkill2EventArgs>();
            Fire<PlayerSkill3EventArgs>();
            Assert.Equal(new[] { "Skill1", "Skill2", "Skill3" }, Animator.triggers);
            // GetComponentsInChildren counts the Effects object itself and only its active
            // children, so subtracting 1 leaves the four effects shown; no ParticleScaler remains
            // on an active object under the player.
            foreach (string effect in new[] { "ShowPunch1Effect", "ShowPunch3Effect", "ShowSkill3Effect1", "ShowSkill3Effect2" }) Message("Model", effect, 1);
            Message("Model", "EnabledWeaponEffect", 0);
            Assert.Equal(4, Player.transform.Find("Effects").GetComponentsInChildren<Transform>().Length - 1);
            Assert.Null(Player.GetComponentInChildren<ParticleScaler>());
        }

        [Fact]
        public void SkillsAttackAndFlightAreRefusedWhileSkill1PlaysButSkill3IsNot()
        {
            // Layer 1 in Skill1 blocks Skill1, Skill2, Attack1 and flight with no trigger and no
            // event, but Skill3 still triggers.
            Animator.Play("Skill1", 1);
            Fire<PlayerSkill1EventArgs>();
            Fire<PlayerSkill2EventArgs>();
            Fire<PlayerAttack1EventArgs>();
            Fly(1);
            Fire<PlayerSkill3EventArgs>();
            Assert.Equal(new[] { "Skill3" }, Animator.triggers);
            Assert.Empty(Fired);
        }

        [Fact]
        public void DamageHurtsAtOnceAndDeathHidesThreeSecondsAfterLanding()
        {
            // 30 damage on 100 HP gives 70 of 100 and ratio 0.7 at once, with no frame run, and
            // one trigger starting with Attacked.
            Player.OnApplyDamage(null, 30, true);
            Assert.Equal(new[] { "PlayerHpChange 70 100 0.7" }, Fired);
            Assert.StartsWith("Attacked", Animator.triggers.Single());
            // Raised to y 5, the player takes the remaining 70; the sound list ends with 4.mp3
            // after two 3.mp3 plays, and Die is the last trigger.
            Player.CachedTransform.position = new Vector3(0, 5, 0);
            Player.OnApplyDamage(null, 70, true);
            Assert.Equal(new[] { "Sounds/3.mp3", "Sounds/3.mp3", "Sounds/4.mp3" }, GameEntry.Sound.PlayedSounds);
            Assert.Equal("Die", Animator.triggers.Last());
            CharacterController controller = Player.GetComponent<CharacterController>();
            // With frames of 0.5 seconds, the controller is still enabled after 0.5 s and disabled
            // by 3.5 s. Entity 1 is still shown at 3.5 s but hidden by 4.5 s, and GameOver appears
            // twice among the events.
            Frames(1, 0.5f);
            Assert.True(controller.enabled);
            Frames(6, 0.5f);
            Assert.False(controller.enabled);
            Assert.True(GameEntry.Entity.HasEntity(1));
            Frames(2, 0.5f);
            Assert.False(GameEntry.Entity.HasEntity(1));
            Assert.Equal(2, Fired.Count(e => e == "GameOver"));
        }

        [Fact]
        public void HitReactionIsSkippedWhileAttacking()
        {
            // With layer 1 in Attack1, and this Animator never in transition, damage sets no
            // trigger.
            Animator.Play("Attack1", 1);
            Player.OnApplyDamage(null, 10, true);
            Assert.Empty(Animator.triggers);
        }

        [Fact]
        public void BuffsMultiplyIgnoreDefenseOrSlowDownWithATooltipAndASound()
        {
            // Each buff triples its value: from the attack 10 and defense 5 that the impact test
            // reads, 10 × 3 × 3 = 90 and 5 × 3 = 15. All four buffs play the same sound, and only
            // the slow-down fires PlayerSlowDown.
            Player.AddProperty(StagePropertyType.AddAttackPowerPercent300);
            Player.AddProperty(StagePropertyType.AddAttackPowerPercent300);
            Player.AddProperty(StagePropertyType.AddDefensePercent300);
            Player.AddProperty(StagePropertyType.SlowDownMoveSpeedPercent300);
            Frames(1);
            Assert.Equal(new[] { 90, 15 }, new[] { Data.AttackPower, Data.Defense });
            Assert.Equal(new[] { "PlayerSlowDown" }, Fired);
            // The first opened form carries a tooltip owned by the player that lasts 5.
            TooltipData tooltip = (TooltipData)GameEntry.UI.OpenedForms.First().Value;
            Assert.True(tooltip.Owner == Player && tooltip.Text == "攻击增加300%." && tooltip.Time == 5);
            Assert.Equal(Enumerable.Repeat("Sounds/14.wav", 4), GameEntry.Sound.PlayedSounds);
        }

        [Fact]
        public void GameOverMovesThePlayerAndRestartHidesItRestoringGravity()
        {
            // Game over moves the player from (4, 1, 4) to (0, 1, 0). Restart hides entity 1 and
            // sets the zeroed gravity back to 60, and a later jump sets no trigger.
            Player.CachedTransform.position = new Vector3(4, 1, 4);
            Fire<GameOverEventArgs>();
            Near(Vector3.up, Player.CachedTransform.position);
            PlaceholderScene.JumpButton.axis.gravity = 0;
            Fire<RestartGameEventArgs>();
            Assert.False(GameEntry.Entity.HasEntity(1));
            Assert.Equal(60f, PlaceholderScene.JumpButton.axis.gravity);
            Fire<PlayerJumpEventArgs>();
            Assert.Empty(Animator.triggers);
        }

        [Fact]
        public void SuccessMovesThePlayerAndReturnToMenuHidesIt()
        {
            // Success moves the player to (0, 1, 0) as well, but keeps it shown until the return
            // to the menu hides it.
            Player.CachedTransform.position = new Vector3(4, 1, 4);
            Fire<GameSuccessEventArgs>();
            Near(Vector3.up, Player.CachedTransform.position);
            Assert.True(GameEntry.Entity.HasEntity(1));
            Fire<ReturnToMenuEventArgs>();
            Assert.False(GameEntry.Entity.HasEntity(1));
        }

        [Fact]
        public void WaterEndsTheGameWithoutTouchingHp()
        {
            // SendMessage throws when no script has the method, so these calls also require the
            // player to handle OnTriggerEnter. The monster's collider ends nothing; only the water
            // yields one GameOver after a frame, and HP stays 100.
            Player.gameObject.SendMessage("OnTriggerEnter", PlaceholderScene.Monster.GetComponent<Collider>());
            Player.gameObject.SendMessage("OnTriggerEnter", PlaceholderScene.Water);
            Frames(1);
            Assert.Equal(new[] { "GameOver" }, Fired);
            Assert.Equal(100, Data.HP);
        }

        [Fact]
        public void DeformFreezesTheUpdateAndHidingTheBodySwitchesRenderersEnginesAndCamera()
        {
            // Between StartDeform and EndDeform, a full forward push still leaves MoveSpeed and
            // gravity at 0.
            Message("Model", "StartDeform");
            PlaceholderScene.Joystick.axisY.axisValue = 1;
            Frames(1);
            Assert.Equal(new[] { 0f, 0f }, new[] { Animator.GetFloat("MoveSpeed"), PlaceholderScene.JumpButton.axis.gravity });
            Message("Model", "EndDeform");
            // After flight with index 2, HideBody disables the body's Renderer and adds two
            // PlayerEngine components. Twelve frames later the camera and follow values differ
            // from the ground ones in the joystick test, and ShowBody undoes both.
            Fly(2);
            Message("Model", "HideBody");
            Assert.False(Animator.GetComponent<Renderer>().enabled);
            Assert.Equal(2, Player.GetComponentsInChildren<PlayerEngine>().Length);
            Frames(12);
            Near(new Vector3(0, 3.66f, 0.4f), Camera.main.transform.position);
            Near(new Vector3(11.9f, 2.64f, 0), new Vector3(PlaceholderScene.Joystick.followDistance, PlaceholderScene.Joystick.followHeight, 0));
            Message("Model", "ShowBody");
            Assert.True(Animator.GetComponent<Renderer>().enabled);
            Assert.Empty(Player.GetComponentsInChildren<PlayerEngine>());
        }

        [Fact]
        public void AircraftClipsCrossFadeOnTheBodyOfTheirIndex()
        {
            // The event's string names the clip and its int picks the aircraft; the Animator
            // records the CrossFade on layer 0.
            Message("FlyRing", "PlayAircraftAnimation", new AnimationEvent { stringParameter = "Idle2", intParameter = 2 });
            Assert.Equal("Idle2", AnimatorAt("FlyRing").states[0]);
        }

        [Fact]
        public void ImpactDataCarriesCampHpAttackAndDefense()
        {
            // A fresh player reports the player camp, 100 HP, attack 10 and defense 5.
            ImpactData impact = Player.GetImpactData();
            Assert.True(impact.Camp == CampType.Player && impact.HP == 100 && impact.Attack == 10 && impact.Defense == 5);
        }
    }
}
