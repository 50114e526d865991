namespace SupperHero
{
    public enum CampType
    {
        Player,
    }

    /// <summary>
    /// How an attack pushes what it hits.
    /// </summary>
    public enum DamageForceType
    {
        None,
    }

    /// <summary>
    /// The buffs the player can pick up in a stage.
    /// </summary>
    public enum StagePropertyType
    {
        None,
        AddAttackPowerPercent300,
        AddDefensePercent300,
        IgnoreDefense,
        SlowDownMoveSpeedPercent300,
    }

    public static class Constant
    {
        /// <summary>
        /// The scene's layers.
        /// </summary>
        public static class Layer
        {
            public const int GlobalProjectorLayer = 8;
            public const int MonsterLayer = 9;
            public const int WaterPoolLayer = 4;
            public const int BuildingLayer = 10;
        }
    }
}
