using UnityEngine;

namespace SupperHero
{
    /// <summary>
    /// On the player's model: hands the animation events of its clips on to the Player. An
    /// animation event carries no bool, so 1 shows and 0 hides.
    /// </summary>
    public class PlayerAnimation : MonoBehaviour
    {
        public Player Player { get; set; }

        public void ShowPunch1Effect(int isShow)
        {
            Player.ShowPunch1Effect(isShow != 0);
        }

        public void ShowPunch3Effect(int isShow)
        {
            Player.ShowPunch3Effect(isShow != 0);
        }

        public void ShowSkill3Effect1(int isShow)
        {
            Player.ShowSkill3Effect1(isShow != 0);
        }

        public void ShowSkill3Effect2(int isShow)
        {
            Player.ShowSkill3Effect2(isShow != 0);
        }

        public void EnabledWeaponEffect(int enable)
        {
            Player.EnabledWeaponEffect(enable != 0);
        }

        /// <summary>
        /// The hit of a melee clip: the distance ahead in floatParameter, the radius in intParameter.
        /// </summary>
        public void AttackedEnemy(AnimationEvent animationEvent)
        {
            Player.AttackedEnemy(animationEvent.floatParameter, animationEvent.intParameter);
        }

        public void StartDeform()
        {
            Player.StartDeform();
        }

        public void EndDeform()
        {
            Player.EndDeform();
        }

        public void OnDeformState()
        {
            Player.OnDeformState();
        }

        public void UnDeformState()
        {
            Player.UnDeformState();
        }

        public void HideBody()
        {
            Player.HideBody();
        }

        public void ShowBody()
        {
            Player.ShowBody();
        }
    }
}
