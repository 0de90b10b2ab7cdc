/*
 * Each test builds a fresh scene with Program.Scene and lets one still frame pass. It then drives
 * frames through Program.Run and checks displacement, capsule height, grounding or the noise
 * profile name. Walk returns the world displacement over its frames. Vector3 == matches within a
 * distance of 1e-5, so expected moves such as 0.8 over ten frames must come out almost exact.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    private playerController player;

    private Vector3 Walk(int frames, float moveX, float moveY, params string[] keys)
    {
        Vector3 start = player.transform.position;
        Program.Run(player, frames, moveX, moveY, 0, keys);
        return player.transform.position - start;
    }

    private float Height() => player.GetComponent<CharacterController>().height;

    private void Start(string ground)
    {
        player = Program.Scene(ground);
        // Every later measurement starts after one Update with no input.
        Program.Run(player, 1, 0, 0, 0);
    }

    [Fact]
    public void WalkMovesAtWalkSpeedWhereTheCameraLooks()
    {
        Start("flat");
        Assert.True(Walk(10, 0, 1) == new Vector3(0, 0, 0.8f));
        Assert.Equal("walk", Program.Noise());
        Program.Run(player, 1, 0, 0, 0);
        Assert.Equal("idle", Program.Noise());
    }

    [Fact]
    public void SprintMovesAtSprintSpeedButNotCrouched()
    {
        Start("flat");
        Assert.True(Walk(10, 0, 1, "LeftShift") == new Vector3(0, 0, 1.2f));
        Assert.Equal("sprint", Program.Noise());
        Walk(15, 0, 0, "LeftControl");
        Assert.True(Walk(10, 0, 1, "LeftShift") == new Vector3(0, 0, 0.4f));
    }

    [Fact]
    public void JumpRisesOnceAndLandsOnTheFloor()
    {
        Start("flat");
        // Jump is pressed only on the first of the 20 frames. The second press comes while the
        // player is still airborne and must not lift it again, so y falls.
        Assert.True(Walk(20, 0, 0, "Jump").y > 1);
        Assert.True(Walk(10, 0, 0, "Jump").y < 0);
        Walk(100, 0, 0);
        Assert.Equal(0, player.transform.position.y, 3);
        Assert.True(player.GetComponent<CharacterController>().isGrounded);
    }

    [Fact]
    public void CrouchLowersTheEyeAndSlowsUntilStoodUp()
    {
        Start("flat");
        Walk(15, 0, 0, "LeftControl");
        Assert.Equal(0.5f, Height());
        Vector3 eye = Camera.main.transform.position - player.transform.position;
        Assert.True(eye == new Vector3(0, eye.y, 0) && eye.y > 0 && eye.y < 1);
        Assert.True(Walk(10, 0, 1) == new Vector3(0, 0, 0.4f));
        Walk(15, 0, 0, "LeftControl");
        Assert.Equal(2f, Height());
        // The scene restarts with the roof 1.7 above. The second crouch press must leave the
        // height at 0.5, so standing is blocked.
        Start("roof");
        Walk(15, 0, 0, "LeftControl");
        Walk(15, 0, 0, "LeftControl");
        Assert.Equal(0.5f, Height());
    }

    [Fact]
    public void SlopeSlidesDown()
    {
        Start("slope");
        Assert.True(Walk(5, 0, 0).y < 0);
        Vector3 slide = Walk(50, 0, 0);
        // On the 60 degree floor, whose up is about (0, 0.5, 0.87), idling must carry the player
        // downhill toward +z and down.
        Assert.True(slide.z > 1 && slide.y < -1);
        Assert.Equal(0.8f, Walk(10, 1, 0).x, 3);
    }

    [Fact]
    public void MouseTurnsAndWalkingFollowsTheTurn()
    {
        Start("flat");
        // Ten frames of mouse X at 45 must give a yaw of 90. The stub's Turn then maps forward (0,
        // 0, 1) to (sin 90, 0, cos 90) = (1, 0, 0), so walking goes along +x.
        Program.Run(player, 10, 0, 0, 45);
        Assert.Equal(90, player.transform.eulerAngles.y, 3);
        Assert.True(Walk(10, 0, 1) == new Vector3(0.8f, 0, 0));
    }
}
