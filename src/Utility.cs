using System;
using UnityEngine;

namespace SupperHero
{
    /// <summary>
    /// Where the player aims and stands, for the rest of the game to read.
    /// </summary>
    public static class BornPointUtility
    {
        public static Vector3 SightPoint { get; private set; }

        public static Vector3 PlayerPosition { get; private set; }

        public static void SetSightPoint(Vector3 sightPoint)
        {
            SightPoint = sightPoint;
        }

        public static void SetPlayerPosition(Vector3 playerPosition)
        {
            PlayerPosition = playerPosition;
        }
    }

    /// <summary>
    /// What a tooltip form shows: its owner, the text, and for how many seconds.
    /// </summary>
    public sealed class TooltipData
    {
        public TooltipData(Entity owner, string text, float time)
        {
            Owner = owner;
            Text = text;
            Time = time;
        }

        public Entity Owner { get; }

        public string Text { get; }

        public float Time { get; }
    }

    public static class UiToolTipUtility
    {
        /// <summary>
        /// Opens the tooltip form with the text for time seconds.
        /// </summary>
        public static void ShowTooltip(Entity owner, string text, float time)
        {
            GameEntry.UI.OpenUIForm("UI/Tooltip", new TooltipData(owner, text, time));
        }
    }

    public static class AIUtility
    {
        /// <summary>
        /// Every target whose collider on MonsterLayer lies within attackedRadius of the point
        /// distance ahead of the player takes the player's attack less its defense, never below 0;
        /// the defense is left out while the player ignores it. DamageForceType.None pushes nothing.
        /// </summary>
        public static void PlayerAttack(Player player, float distance, float attackedRadius, DamageForceType forceType, float force)
        {
            Vector3 center = player.CachedTransform.position + player.CachedTransform.forward * distance;
            foreach (Collider collider in Physics.OverlapSphere(center, attackedRadius, 1 << Constant.Layer.MonsterLayer))
            {
                TargetableObject target = collider.GetComponent<TargetableObject>();
                if (!target) continue;
                int defense = player.IsIgnoreDefense() ? 0 : target.GetImpactData().Defense;
                target.OnApplyDamage(player, Math.Max(player.GetImpactData().Attack - defense, 0), true);
            }
        }
    }
}
