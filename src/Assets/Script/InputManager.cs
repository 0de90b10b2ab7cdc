/*
 * Gives one shared instance that reads Unity's static Input, returning movement and look axes as
 * Vector2 and sprint, jump and crouch as booleans.
 */
using UnityEngine;

public class InputManager
{
    public static InputManager Instance { get; } = new InputManager();

    public Vector2 GetPlayerMovement()
    {
        return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
    }

    public Vector2 GetMouseDelta()
    {
        return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
    }

    public bool PlayerSprint()
    {
        return Input.GetKey(KeyCode.LeftShift);
    }

    public bool PlayerJumpedThisFrame()
    {
        return Input.GetButtonDown("Jump");
    }

    /// <summary>
    /// Crouch reports only the frame the key goes down, while sprint reports every frame it is
    /// held.
    /// </summary>
    public bool PlayerCrouch()
    {
        return Input.GetKeyDown(KeyCode.LeftControl);
    }
}
