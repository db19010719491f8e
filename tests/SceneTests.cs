/*
 * Tests build a Stage of scene objects, advance it with Engine.Run and check what its scripts do
 * from SaveData.json: the player skin and collider, the rabbit's patrol, the loading tip, the
 * title pose, the BGM preview and the defaults. Tests that need a save write it with Save before
 * creating the Stage, so its scripts see that save. Dispose deletes the file after every test, so
 * no save carries into the next one.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// What the scene's scripts do at start-up, from the save, and the BGM picker.
public class SceneTests : IDisposable
{
    /// <summary>
    /// Writes to the working directory under the same name that Dispose and NoSave_LoadsTheDefaults
    /// delete.
    /// </summary>
    static void Save(string json) => File.WriteAllText("SaveData.json", json);
    public void Dispose() => File.Delete("SaveData.json");

    [Fact]
    public void PlayerLook_FollowsTheSave()
    {
        // After one step, skin 1 must be shown, and skin 0 and the SD skin hidden.
        Save("{\"PlayerSkinNo\": 1}");
        var stage = new Stage();
        Engine.Run(Engine.Step);
        Assert.True(stage.PlayerSkin[1].activeSelf);
        Assert.False(stage.PlayerSkin[0].activeSelf);
        Assert.False(stage.PlayerSkinSD.activeSelf);

        // With Small set and no skin number, the SD skin replaces skin 0 and the capsule shrinks
        // to height 1.25, centred at y 0.5.
        Save("{\"Small\": true}");
        stage = new Stage();
        Engine.Run(Engine.Step);
        var capsule = stage.Player.GetComponent<CapsuleCollider>();
        Assert.True(stage.PlayerSkinSD.activeSelf);
        Assert.False(stage.PlayerSkin[0].activeSelf);
        Assert.Equal(1.25f, capsule.height);
        Assert.Equal(new Vector3(0, 0.5f, 0), capsule.center);
    }

    [Fact]
    public void Rabbit_RunsBetweenTheEndsFacingItsWay_AndVanishesAtADestroyer()
    {
        var stage = new Stage();
        var body = stage.Rabbit.GetComponent<Rigidbody>();
        var ways = new HashSet<int>();
        // Over 250 steps, x velocity must take both signs, so the rabbit turns at least once while
        // staying within x -2 to 2. The sign of its facing's x must match the velocity's sign, and
        // the speed is a whole number from 1 to 7.
        for (int i = 0; i < 250; i++)
        {
            Engine.Run(Engine.Step);
            Assert.InRange(stage.Rabbit.transform.position.x, -2, 2);
            var facing = stage.Rabbit.transform.rotation * Vector3.forward;
            Assert.Equal(Math.Sign(body.velocity.x), Math.Sign(Math.Round(facing.x)));
            Assert.Contains(Math.Abs(body.velocity.x), new[] { 1f, 2, 3, 4, 5, 6, 7 });
            ways.Add(Math.Sign(body.velocity.x));
        }
        Assert.Equal(2, ways.Count);

        // A Destroyer box placed at the rabbit's position must remove it within 0.04 seconds.
        Stage.Box("Destroyer", "Destroyer", stage.Rabbit.transform.position, new Vector3(1, 1, 1), true);
        Engine.Run(0.04f);
        Assert.Null(GameObject.Find("Rabbit"));
    }

    /// <summary>
    /// English tips are printable ASCII and Japanese tips contain hiragana, both numbered 00 to 07
    /// of 08. An unknown language leaves only "TIPS ", and an empty save empties the text.
    /// </summary>
    [Theory]
    [InlineData("{\"FirstStartUp\": false, \"Language\": \"En\"}", @"^TIPS \(0[0-7]/08\): [ -~]+$")]
    [InlineData("{\"FirstStartUp\": false, \"Language\": \"Jp\"}", @"^TIPS \(0[0-7]/08\): .*[ぁ-ん]")]
    [InlineData("{\"FirstStartUp\": false, \"Language\": \"Fr\"}", @"^TIPS $")]
    [InlineData("{}", @"^$")]
    public void LoadingTip_FollowsTheSave(string save, string tip)
    {
        Save(save);
        var stage = new Stage();
        // The preset text shows that the script overwrites the scene's own text.
        stage.TipsText.text = "scene text";
        Engine.Run(Engine.Step);
        Assert.Matches(tip, stage.TipsText.text);
    }

    [Fact]
    public void TitlePose_IsOneOfFive()
    {
        var poses = new HashSet<int>();
        // Each of the thirty fresh stages must pick a pose from 0 to 4, and more than one distinct
        // value must appear across them.
        for (int i = 0; i < 30; i++)
        {
            var stage = new Stage();
            Engine.Run(Engine.Step);
            poses.Add(stage.TitleAnimator.GetInteger("RandomPose"));
        }
        Assert.All(poses, pose => Assert.InRange(pose, 0, 4));
        Assert.True(poses.Count > 1);
    }

    [Fact]
    public void BGMPreview_ReturnsToTrack3After22Seconds()
    {
        var bgm = new Stage().BGMController;
        Engine.Run(Engine.Step);
        // Previewing track 1 sets Testing. Track 1 is still playing at 21 seconds, and by 22.2
        // seconds Track3 is playing again.
        bgm.ChangeBGM(1);
        Assert.Equal("Track1", bgm.Aud.clip.name);
        Assert.True(bgm.Testing);
        Engine.Run(21);
        Assert.Equal("Track1", bgm.Aud.clip.name);
        Engine.Run(1.2f);
        Assert.Equal("Track3", bgm.Aud.clip.name);
        Assert.True(bgm.Aud.isPlaying);
        Assert.False(bgm.Testing);
    }

    [Fact]
    public void BGMChoosingTrack3DuringAPreview_RestoresNothing()
    {
        var bgm = new Stage().BGMController;
        Engine.Run(Engine.Step);
        bgm.ChangeBGM(1);
        Engine.Run(0.5f);
        // Choosing track 3 mid-preview ends the preview. After waiting past the preview time,
        // exactly one log line may report Track3 playing.
        bgm.ChangeBGM(3);
        Assert.Equal("Track3", bgm.Aud.clip.name);
        Assert.False(bgm.Testing);
        Engine.Run(22.5f);
        Assert.Single(Engine.Log, l => l.EndsWith("BGM: plays Track3"));
    }

    [Fact]
    public void NoSave_LoadsTheDefaults()
    {
        // Without a file, the data loaded right after construction must hold the defaults.
        File.Delete("SaveData.json");
        new Stage();
        var data = GameObject.Find("System").GetComponent<SystemSettings>().LoadedData;
        Assert.True(data.FirstStartUp);
        Assert.Equal("Jp", data.Language);
        Assert.False(data.Small);
        Assert.Equal(0, data.PlayerSkinNo);
        Assert.Equal(3, data.HitPoint);
        Assert.Equal(0, data.Coin);
    }
}
