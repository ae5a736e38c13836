// Stand-in for CnControls (on-screen joystick package): CnInputManager, the input reader that
// merges the on-screen controls with the engine's Input. No on-screen controls exist here, so it
// reads UnityEngine.Input, whose values the host or a test sets.
using UnityEngine;

namespace CnControls
{
    /// <summary>
    /// Reads axes and touches through the engine's Input.
    /// </summary>
    public static class CnInputManager
    {
        /// <summary>The value of the named axis.</summary>
        public static float GetAxis(string axisName)
        {
            return Input.GetAxis(axisName);
        }

        /// <summary>The touch at the given index.</summary>
        public static Touch GetTouch(int touchIndex)
        {
            return Input.GetTouch(touchIndex);
        }
    }
}
