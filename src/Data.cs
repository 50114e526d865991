using UnityEngine;

namespace SupperHero
{
    /// <summary>
    /// What an entity is shown with: its id, type and place.
    /// </summary>
    public class EntityData
    {
        public EntityData(int entityId, int typeId)
        {
            Id = entityId;
            TypeId = typeId;
        }

        public int Id { get; }

        public int TypeId { get; }

        public Vector3 Position { get; set; }

        public Quaternion Rotation { get; set; }
    }

    /// <summary>
    /// The player's values, set by whoever shows the player.
    /// </summary>
    public class PlayerData : EntityData
    {
        public PlayerData(int entityId, int typeId)
            : base(entityId, typeId)
        {
        }

        public CampType Camp { get; set; }

        public int HP { get; set; }

        public int MaxHP { get; set; }

        public float HPRatio
        {
            get { return (float)HP / MaxHP; }
        }

        public int AttackPower { get; set; }

        public int Defense { get; set; }

        public float MoveSpeed { get; set; }

        public float RotateSpeed { get; set; }

        public float FlyMoveSpeed { get; set; }

        /// <summary>
        /// How far one up or down event moves the player in flight.
        /// </summary>
        public float FlySpeed { get; set; }

        public float MinFlyHeight { get; set; }

        public float MaxFlyHeight { get; set; }
    }

    /// <summary>
    /// A bullet's camp and the player who shot it.
    /// </summary>
    public class BulletData : EntityData
    {
        public BulletData(int entityId, int typeId)
            : base(entityId, typeId)
        {
        }

        public CampType Camp { get; set; }

        public Player Player { get; set; }
    }

    /// <summary>
    /// The values that damage is worked out from.
    /// </summary>
    public struct ImpactData
    {
        public ImpactData(CampType camp, int hp, int attack, int defense)
        {
            Camp = camp;
            HP = hp;
            Attack = attack;
            Defense = defense;
        }

        public CampType Camp { get; }

        public int HP { get; }

        public int Attack { get; }

        public int Defense { get; }
    }
}
