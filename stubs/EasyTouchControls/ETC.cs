// Plain stand-in for the Easy Touch Controls plug-in: the joystick and button controls, found by
// their object's name. The touches that move their axes come from the host.
using System.Linq;
using UnityEngine;

public sealed class ETCAxis
{
    public float speed;
    public float gravity;
    public float axisValue;
}

public class ETCJoystick : MonoBehaviour
{
    public ETCAxis axisX = new ETCAxis();
    public ETCAxis axisY = new ETCAxis();
    public float followDistance;
    public float followHeight;
}

public class ETCButton : MonoBehaviour
{
    public ETCAxis axis = new ETCAxis();
}

public static class ETCInput
{
    /// <summary>The joystick on the active object of that name, or null.</summary>
    public static ETCJoystick GetControlJoystick(string ctrlName)
    {
        return Object.FindObjectsOfType<ETCJoystick>().FirstOrDefault(control => control.gameObject.name == ctrlName);
    }

    public static ETCButton GetControlButton(string ctrlName)
    {
        return Object.FindObjectsOfType<ETCButton>().FirstOrDefault(control => control.gameObject.name == ctrlName);
    }
}
