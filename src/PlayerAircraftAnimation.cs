using UnityEngine;

namespace SupperHero
{
    /// <summary>
    /// On an aircraft body: hands the animation events of its clips on to the Player.
    /// </summary>
    public class PlayerAircraftAnimation : MonoBehaviour
    {
        private Player player;

        public void SetPlayer(Player player)
        {
            this.player = player;
        }

        /// <summary>
        /// Plays the state in stringParameter on the aircraft body in intParameter (1 or 2).
        /// </summary>
        public void PlayAircraftAnimation(AnimationEvent animationEvent)
        {
            player.PlayAircraftAnimation(animationEvent.stringParameter, animationEvent.intParameter);
        }
    }
}
