using UnityEngine;

namespace SupperHero
{
    /// <summary>
    /// Marks where the player's bullets start.
    /// </summary>
    public class WeaponPoint : MonoBehaviour
    {
    }
}
