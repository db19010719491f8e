/*
 * Drives the real scripts through one stage frame by frame and checks running, jumping, dashing,
 * pickups, damage, falls and the goal. xUnit makes a new instance per test, so each test gets a
 * fresh Stage, which clears the shared engine scene first. The expected hit points and coins
 * assume the save defaults, which hold only when no SaveData.json is in the working directory.
 */
using UnityEngine;
using Xunit;

// The scene and the frame loop are one for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A stage from GameStart on, the player moving on its own physics.
public class PlayerTests
{
    readonly Stage Stage = new Stage();
    Rigidbody Body => Stage.Player.GetComponent<Rigidbody>();
    Animator Anim => Stage.PlayerSkin[0].GetComponent<Animator>();
    SaveData Save => GameObject.Find("System").GetComponent<SystemSettings>().LoadedData;
    /// <summary>
    /// Zero means the feet are on the ground's top at 33.5; negative means below it.
    /// </summary>
    float Height => Stage.Player.transform.position.y - 33.5f;

    void StartRun(float seconds)
    {
        // Frames must run before GameStart, since GameDirector only looks up its AudioSource in
        // Start.
        Engine.Run(0.1f);
        Stage.GameDirector.GameStart();
        Engine.Run(seconds);
    }

    // Puts the rabbit right in front of the running player.
    void HitRabbit()
    {
        // The capsule and the rabbit's box each reach 0.5 from their centers in z, so at 0.9 apart
        // they overlap by 0.1 and collide on the next physics step.
        Stage.Rabbit.transform.position = Stage.Player.transform.position + new Vector3(0, 0, 0.9f);
        Engine.Run(0.1f);
    }

    [Fact]
    public void GameStart_RunsUpToSpeedSix()
    {
        Engine.Run(0.5f);
        Assert.Equal(0, Body.velocity.z);
        Assert.False(Anim.GetBool("Run"));

        Stage.GameDirector.GameStart();
        Assert.True(Stage.GameDirector.GameProcessing);
        Assert.True(Stage.GameDirector.Aud.isPlaying);
        Engine.Run(Engine.Step);
        Assert.Equal(0.1f, Body.velocity.z, 4);
        Engine.Run(Engine.Step);
        Assert.Equal(0.11f, Body.velocity.z, 4);
        float fastest = 0;
        // 75 steps of 0.02 s make 1.5 s; fastest is checked every step, so an overshoot past 6
        // would fail too.
        for (int i = 0; i < 75; i++)
        {
            Engine.Run(Engine.Step);
            fastest = Math.Max(fastest, Body.velocity.z);
        }
        Assert.True(Anim.GetBool("Run"));
        Assert.Equal(6, Body.velocity.z, 3);
        Assert.Equal(6, fastest, 3);
    }

    [Fact]
    public void Jump_WhileRunning_LiftsAndLands_AndIgnoresATapInTheAir()
    {
        StartRun(1);
        Stage.PlayerControl.JumpTrigger();
        float peak = 0;
        bool jumping = false;
        for (int i = 0; i < 100; i++)
        {
            // Step 20 is 0.4 s after the jump, while the player is still in the air, so this
            // second tap must not add height.
            if (i == 20) Stage.PlayerControl.JumpTrigger();
            Engine.Run(Engine.Step);
            peak = Math.Max(peak, Height);
            jumping |= Anim.GetBool("Jump");
        }
        Assert.InRange(peak, 1, 2.5f);
        Assert.True(jumping);
        Assert.False(Anim.GetBool("Jump"));
        Assert.InRange(Height, -0.01f, 0.01f);
        Assert.Contains(Engine.Log, l => l.EndsWith("Player: plays JumpStep"));
    }

    [Fact]
    public void JumpAndDash_BeforeGameStart_AreIgnored()
    {
        // Frames run first so Start has run, so what is tested is that the scripts refuse input,
        // not that they are unready.
        Engine.Run(0.1f);
        Stage.PlayerControl.JumpTrigger();
        Stage.PlayerControl.Dash(true);
        Engine.Run(0.3f);
        Assert.InRange(Height, -0.01f, 0.01f);
        Assert.False(Stage.DashEffect.isPlaying);
        Assert.Equal(0, Body.velocity.z);
    }

    [Fact]
    public void Dash_RunsAtDashSpeedUntilReleased()
    {
        StartRun(1);
        Stage.PlayerControl.Dash(true);
        Engine.Run(0.5f);
        Assert.Equal(9.75f, Body.velocity.z, 3);
        Assert.True(Stage.DashEffect.isPlaying);
        Assert.Contains(Engine.Log, l => l.EndsWith("Player: plays DashVoice"));

        Stage.PlayerControl.Dash(false);
        Engine.Run(0.1f);
        Assert.Equal(6, Body.velocity.z, 3);
        Assert.False(Stage.DashEffect.isPlaying);
    }

    [Fact]
    public void CakeAndCoin_AreCounted()
    {
        StartRun(2.6f);
        // The default 3 plus one cake gives 4; 2.6 s of running carries the player past the coin
        // at z 9.
        Assert.Equal(4, Save.HitPoint);
        Assert.False(Stage.GameDirector.Acv15);
        Assert.Equal(1, Save.Coin);
        Assert.Equal(1, Stage.GameDirector.Acv16Count);
    }

    [Fact]
    public void Enemy_CostsOneHitPoint_AndVanishes()
    {
        StartRun(1);
        HitRabbit();
        Assert.Equal(2, Save.HitPoint);
        Assert.Equal(1, Stage.GameDirector.Acv14Count);
        Assert.False(Stage.GameDirector.Heal);
        Assert.Null(GameObject.Find("Rabbit"));
        Engine.Run(0.2f);
        Assert.True(Stage.GameDirector.GameProcessing);
        Assert.Equal(6, Body.velocity.z, 3);
    }

    [Fact]
    public void Enemy_AtLastHitPoint_EndsInGameOver()
    {
        StartRun(1);
        // Set after Start has loaded the save, so this one hit takes the last point.
        Save.HitPoint = 1;
        HitRabbit();
        Assert.False(Stage.GameDirector.GameProcessing);
        Assert.True(Anim.GetBool("Dead"));
        // Together with the next run, this places the game-over panel between 2.8 and 3.1 s after
        // the hit.
        Engine.Run(2.8f);
        Assert.False(Stage.GameOverPanel.activeSelf);
        Engine.Run(0.3f);
        Assert.True(Stage.GameOverPanel.activeSelf);
        Assert.Contains(Engine.Log, l => l.EndsWith("Player: plays GameOverSE"));
    }

    [Theory]
    [InlineData("Hole")]
    [InlineData("Water")]
    public void HoleOrWater_SinksIntoGameOver(string tag)
    {
        StartRun(1);
        // A trigger from 1 to 2 ahead of the player's center and as high as the standing capsule,
        // so the runner enters it within the half second.
        Stage.Box(tag, tag, Stage.Player.transform.position + new Vector3(0, 1, 1.5f), new Vector3(4, 2, 1), true);
        Engine.Run(0.5f);
        Assert.False(Stage.GameDirector.GameProcessing);
        Assert.Equal(0, Save.HitPoint);
        Assert.True(Height < -1);
        Assert.Contains(Engine.Log, l => l.EndsWith("Player: plays " + tag + "Sound"));
        Engine.Run(3);
        Assert.True(Stage.GameOverPanel.activeSelf);
    }

    [Fact]
    public void Goal_ClearsTheStage()
    {
        // The capsule's front at 30.5 is 5 short of the goal box's start at 35.5.
        Stage.Player.transform.position = new Vector3(0, 33.5f, 30);
        StartRun(0);
        // At most 150 steps, 3 s, waiting for the goal to stop the run.
        for (int i = 0; i < 150 && Stage.GameDirector.GameProcessing; i++) Engine.Run(Engine.Step);
        Assert.False(Stage.GameDirector.GameProcessing);
        Assert.False(Stage.GameDirector.Aud.isPlaying);
        // The clear panel must appear between 1.4 and 1.6 s after the run ends.
        Engine.Run(1.4f);
        Assert.False(Stage.ClearPanel.activeSelf);
        Engine.Run(0.2f);
        Assert.True(Stage.ClearPanel.activeSelf);
        Assert.True(Anim.GetBool("Win"));
        Engine.Run(1.5f);
        Assert.Equal(0, Body.velocity.z);
        Assert.False(Anim.GetBool("Run"));
        Assert.True(Stage.GameDirector.Acv18);
        HitRabbit();
        Assert.Equal(3, Save.HitPoint);
        Engine.Run(3.2f);
        Assert.False(Stage.GameOverPanel.activeSelf);
        var toCamera = Stage.Camera.transform.position - Stage.Player.transform.position;
        toCamera.y = 0;
        var facing = Stage.Player.transform.rotation * Vector3.forward;
        // A horizontal dot product of unit vectors above 0.95 means the player faces the camera
        // within about 18 degrees.
        Assert.True(facing.x * toCamera.normalized.x + facing.z * toCamera.normalized.z > 0.95f);
    }
}
