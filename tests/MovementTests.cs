/*
 * Drives Dream with the host's Move and Jump inputs in the game scene and checks acceleration, top
 * speed, facing, the pinned z line, jumps with their air audio, coyote time, jump buffering and
 * sliding on a steep slope, reading its position, rotation and Animator parameters.
 */
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    public MovementTests() : base(Scenes.Game)
    {
    }

    private static Vector3 Position => Dream.transform.position;

    private static object Animated(string parameter) => Dream.GetComponentInChildren<Animator>().Parameters[parameter];

    private static float Facing => (Dream.transform.rotation * new Vector3(0f, 0f, 1f)).z;

    [Fact]
    public void RunsOnXWithAccelerationFacingItsMotionOnItsZLineAndResetMotionStopsIt()
    {
        Host.Input("Move", new Vector2(1f, 1f));
        Host.Tick();
        // After one frame the speed parameter lies between 0.01 and 0.9, so the character
        // accelerates; by 0.5 s it is 1, while the y part of the input leaves z at 5.
        Assert.InRange((float)Animated("speed"), 0.01f, 0.9f);
        Host.Run(0.5f);
        Assert.Equal((1f, true), (Animated("speed"), Animated("isGrounded")));
        Assert.True(Position.x > 2f);
        Assert.Equal(5f, Position.z);
        Assert.True(Facing > 0.5f);
        Host.Input("Move", new Vector2(-1f, 0f));
        Host.Run(0.5f);
        Assert.True(Facing < -0.9f);
        // Move input toward -x is still held, yet after ResetMotion and one frame x stays put for
        // 0.2 s.
        Dream.ResetMotion();
        Host.Tick();
        var stopped = Position.x;
        Host.Run(0.2f);
        Assert.Equal((stopped, 0f), (Position.x, Animated("speed")));
    }

    [Fact]
    public void SetLockZUnpinsAndPinsTheLine()
    {
        Dream.SetLockZ(false);
        Host.Input("Move", new Vector2(0f, 1f));
        Host.Run(0.3f);
        Assert.True(Position.z > 5.5f);
        Dream.SetLockZ(true, 5f);
        Host.Tick();
        Assert.Equal(5f, Position.z);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void JumpsFromTheGroundWithTheAirSourcePlayingUntilItLands(bool groundCheckAssigned)
    {
        if (!groundCheckAssigned)
        {
            // Clearing _groundCheck must not change the jump.
            Dream.SetField("_groundCheck", null);
        }

        Assert.False(Dream._airAudioSource.isPlaying);
        Host.Input("Jump");
        Host.Run(0.2f);
        Assert.True(Position.y > 0.8f);
        Assert.True(Dream._airAudioSource.isPlaying);
        Host.Run(1f);
        Assert.Equal(0f, Position.y, 3);
        Assert.False(Dream._airAudioSource.isPlaying);
    }

    [Theory]
    [InlineData(0.05f, true)]
    [InlineData(0.3f, false)]
    public void CoyoteTimeAllowsAJumpJustAfterLeavingTheLedgeAndNoLater(float afterLeaving, bool jumps)
    {
        // The test treats this point as off the ledge: a jump pressed 0.05 s later must raise y,
        // and one pressed 0.3 s later must not.
        Dream.transform.position = new Vector3(-31f, 0f, 5f);
        Host.Run(afterLeaving);
        var height = Position.y;
        Host.Input("Jump");
        Host.Tick();
        Assert.Equal(jumps, Position.y > height);
    }

    [Theory]
    [InlineData(0.5f, true)]
    [InlineData(2f, false)]
    public void AJumpPressedJustBeforeLandingIsBuffered(float pressedAtHeight, bool jumps)
    {
        // Falling from 20 for 0.2 s builds downward speed; a press made 0.5 above the ground is
        // kept until landing, and one made at 2 is dropped.
        Dream.transform.position = new Vector3(0f, 20f, 5f);
        Host.Run(0.2f);
        Dream.transform.position = new Vector3(0f, pressedAtHeight, 5f);
        Host.Input("Jump");
        Host.Run(0.4f);
        Assert.Equal(jumps, Position.y > 0.5f);
    }

    [Fact]
    public void SlidesDownASteepSlopeIgnoringInput()
    {
        Dream.transform.position = new Vector3(34f, 4.8f, 5f);
        Host.Input("Move", new Vector2(1f, 0f));
        Host.Run(0.3f);
        Assert.True(Position.x < 33f);
        Assert.True(Position.y < 4f);
    }
}
