using UnityEngine;

namespace SupperHero
{
    /// <summary>
    /// Marks an engine effect of the second aircraft.
    /// </summary>
    public class PlayerEngine : MonoBehaviour
    {
    }
}
