// Plain stand-ins for the Fast Shadow Projector's ProjectorShadowDummy and the particle scaler
// plug-in's ParticleScaler: the game only looks them up.
using UnityEngine;

public class ProjectorShadowDummy : MonoBehaviour
{
}

public class ParticleScaler : MonoBehaviour
{
}
