using GameFramework.Event;

namespace SupperHero
{
    /// <summary>
    /// Base of the game's events: one id for each event type.
    /// </summary>
    public abstract class GameEventArgsBase<T> : GameEventArgs where T : GameEventArgsBase<T>
    {
        public static readonly int EventId = typeof(T).GetHashCode();

        public override int Id
        {
            get { return EventId; }
        }

        public override void Clear()
        {
        }
    }

    /// <summary>
    /// The jump button was pressed.
    /// </summary>
    public sealed class PlayerJumpEventArgs : GameEventArgsBase<PlayerJumpEventArgs>
    {
    }

    /// <summary>
    /// The melee button was pressed.
    /// </summary>
    public sealed class PlayerAttack1EventArgs : GameEventArgsBase<PlayerAttack1EventArgs>
    {
    }

    /// <summary>
    /// The shoot button was pressed.
    /// </summary>
    public sealed class PlayerAttack2EventArgs : GameEventArgsBase<PlayerAttack2EventArgs>
    {
    }

    /// <summary>
    /// The first skill button was pressed.
    /// </summary>
    public sealed class PlayerSkill1EventArgs : GameEventArgsBase<PlayerSkill1EventArgs>
    {
    }

    /// <summary>
    /// The second skill button was pressed.
    /// </summary>
    public sealed class PlayerSkill2EventArgs : GameEventArgsBase<PlayerSkill2EventArgs>
    {
    }

    /// <summary>
    /// The third skill button was pressed.
    /// </summary>
    public sealed class PlayerSkill3EventArgs : GameEventArgsBase<PlayerSkill3EventArgs>
    {
    }

    /// <summary>
    /// The rise button was pressed in flight.
    /// </summary>
    public sealed class PlayerUpEventArgs : GameEventArgsBase<PlayerUpEventArgs>
    {
    }

    /// <summary>
    /// The sink button was pressed in flight.
    /// </summary>
    public sealed class PlayerDownEventArgs : GameEventArgsBase<PlayerDownEventArgs>
    {
    }

    /// <summary>
    /// The player picked up the buff that slows the enemies down.
    /// </summary>
    public sealed class PlayerSlowDownEventArgs : GameEventArgsBase<PlayerSlowDownEventArgs>
    {
    }

    /// <summary>
    /// The game is lost.
    /// </summary>
    public sealed class GameOverEventArgs : GameEventArgsBase<GameOverEventArgs>
    {
    }

    /// <summary>
    /// The stage is won.
    /// </summary>
    public sealed class GameSuccessEventArgs : GameEventArgsBase<GameSuccessEventArgs>
    {
    }

    /// <summary>
    /// The game restarts.
    /// </summary>
    public sealed class RestartGameEventArgs : GameEventArgsBase<RestartGameEventArgs>
    {
    }

    /// <summary>
    /// The player returns to the menu.
    /// </summary>
    public sealed class ReturnToMenuEventArgs : GameEventArgsBase<ReturnToMenuEventArgs>
    {
    }

    /// <summary>
    /// The fly button was pressed for an aircraft (1 or 2).
    /// </summary>
    public sealed class PlayerFlyEventArgs : GameEventArgsBase<PlayerFlyEventArgs>
    {
        public int FlyIndex { get; private set; }

        public void Fill(int flyIndex)
        {
            FlyIndex = flyIndex;
        }

        public override void Clear()
        {
            FlyIndex = 0;
        }
    }

    /// <summary>
    /// The player's HP changed.
    /// </summary>
    public sealed class PlayerHpChangeEventArgs : GameEventArgsBase<PlayerHpChangeEventArgs>
    {
        public int HP { get; private set; }

        public int MaxHP { get; private set; }

        public float HPRatio { get; private set; }

        public void Fill(int hp, int maxHp, float hpRatio)
        {
            HP = hp;
            MaxHP = maxHp;
            HPRatio = hpRatio;
        }

        public override void Clear()
        {
            Fill(0, 0, 0f);
        }
    }

    /// <summary>
    /// The player left the ground in a jump (true) or landed from it (false).
    /// </summary>
    public sealed class PlayerJumpToGroundEventArgs : GameEventArgsBase<PlayerJumpToGroundEventArgs>
    {
        public bool IsJump { get; private set; }

        public void Fill(bool isJump)
        {
            IsJump = isJump;
        }

        public override void Clear()
        {
            IsJump = false;
        }
    }

    /// <summary>
    /// The player took off (true) or landed (false) with an aircraft.
    /// </summary>
    public sealed class PlayerFlyingToGroundEventArgs : GameEventArgsBase<PlayerFlyingToGroundEventArgs>
    {
        public bool IsFly { get; private set; }

        public int FlyIndex { get; private set; }

        public void Fill(bool isFly)
        {
            IsFly = isFly;
        }

        public void Fill(int flyIndex)
        {
            FlyIndex = flyIndex;
        }

        public override void Clear()
        {
            IsFly = false;
            FlyIndex = 0;
        }
    }
}
