namespace SupperHero
{
    /// <summary>
    /// An entity that can be attacked: it has impact data and takes damage.
    /// </summary>
    public abstract class TargetableObject : Entity
    {
        /// <summary>
        /// The camp, HP, attack and defense that damage is worked out from.
        /// </summary>
        public abstract ImpactData GetImpactData();

        /// <summary>
        /// Takes damageHp from attacker, with the hit reaction when isPlayAnimation.
        /// </summary>
        public abstract void OnApplyDamage(Entity attacker, int damageHp, bool isPlayAnimation);

        /// <summary>
        /// Called when the HP has run out.
        /// </summary>
        protected virtual void OnDead(Entity attacker)
        {
        }
    }
}
