/*
 * Builds one whole stage scene on the engine stubs and wires the game scripts together as a scene
 * file would. The constructor first empties the shared scene, then creates the System object so
 * save data exists before other scripts start, then builds the loading screen, title, BGM, ground,
 * player, director, pickups, rabbit and goal. Private serialized fields are filled through Set
 * only after AddComponent, so they are in place by the first frame's Start but not during Awake.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part in building the scene: the objects the scripts run on, with their
/// [SerializeField] fields set as the scene sets them. The example and the tests start from here.
/// </summary>
public class Stage
{
    public readonly Text TipsText;
    public readonly Animator TitleAnimator;
    public readonly BGMController BGMController;
    public readonly GameDirector GameDirector;
    public readonly PlayerControl PlayerControl;
    public readonly GameObject Player, Rabbit, Camera, ClearPanel, GameOverPanel, PlayerSkinSD;
    public readonly GameObject[] PlayerSkin;
    public readonly ParticleSystem DashEffect;

    public Stage()
    {
        // Every Stage shares the one static scene, so without this the objects of an earlier stage
        // would still be found and simulated.
        Engine.Clear();
        // Added first and active, so SystemSettings.Awake runs at once and LoadedData exists
        // before GameDirector.Start looks it up.
        new GameObject("System").AddComponent<SystemSettings>();

        // ロード画面とタイトル
        TipsText = new GameObject("TipsText").AddComponent<Text>();
        Set(new GameObject("LoadPanel").AddComponent<LoadPanel>(), "TipsText", TipsText);
        var title = new GameObject("TitleCharacter");
        TitleAnimator = title.AddComponent<Animator>();
        title.AddComponent<RandomizePose>();

        // 設定画面のBGM
        var bgm = new GameObject("BGM");
        bgm.AddComponent<AudioSource>();
        BGMController = bgm.AddComponent<BGMController>();
        Set(BGMController, "BGM", Enumerable.Range(0, 4).Select(i => Clip("Track" + i)).ToArray());

        // ステージ: 地面の上面は33.5
        Box("Ground", "Terrain", new Vector3(0, 33, 50), new Vector3(10, 1, 120), false);
        Camera = new GameObject("Main Camera");
        Camera.transform.position = new Vector3(3, 36, 30);
        ClearPanel = Hidden("ClearPanel");
        GameOverPanel = Hidden("GameOverPanel");

        Player = new GameObject("Player") { tag = "Player" };
        Player.transform.position = new Vector3(0, 33.5f, 0);
        Player.AddComponent<AudioSource>();
        Player.AddComponent<Rigidbody>();
        var capsule = Player.AddComponent<CapsuleCollider>();
        // Height 2 with center 1 gives the capsule's box 33.5 to 35.5 in y, standing exactly on
        // the ground's top.
        capsule.height = 2;
        capsule.center = new Vector3(0, 1, 0);
        PlayerControl = Player.AddComponent<PlayerControl>();
        PlayerSkin = new[] { Skin("PlayerSkin0"), Skin("PlayerSkin1") };
        PlayerSkinSD = Skin("PlayerSkinSD");
        DashEffect = Effect("DashEffect");

        var director = new GameObject("GameDirector");
        director.AddComponent<AudioSource>().clip = Clip("StageBGM");
        GameDirector = director.AddComponent<GameDirector>();
        Set(GameDirector, "PlayerControl", PlayerControl);
        Set(GameDirector, "ClearPanel", ClearPanel);
        Set(GameDirector, "GameOverPanel", GameOverPanel);

        Set(PlayerControl, "PlayerSkin", PlayerSkin);
        Set(PlayerControl, "PlayerSkinSD", PlayerSkinSD);
        Set(PlayerControl, "GameDirector", GameDirector);
        Set(PlayerControl, "Camera", Camera);
        Set(PlayerControl, "DashEffectObj", DashEffect.gameObject);
        Set(PlayerControl, "DamageEffectObj", Effect("DamageEffect").gameObject);
        Set(PlayerControl, "PlasmaEffectObj", Effect("PlasmaEffect").gameObject);
        // 効果音はフィールド名のクリップ
        foreach (var field in typeof(PlayerControl).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AudioClip)))
        {
            // Each private AudioClip field gets a clip named after the field itself, so a played
            // sound prints that name, which is what the tests look for in the log.
            field.SetValue(PlayerControl, Clip(field.Name));
        }

        // With one-unit boxes the cake spans z 5.5 to 6.5 and the coin 8.5 to 9.5, ahead of the
        // player starting at z 0.
        Box("Cake", "Cake", new Vector3(0, 34, 6), new Vector3(1, 1, 1), true);
        Box("Coin", "Coin", new Vector3(0, 34, 9), new Vector3(1, 1, 1), true);

        Rabbit = Box("Rabbit", "Enemy", new Vector3(0, 33.5f, 16), new Vector3(1, 1, 1), false);
        // Raising the box by 0.5 gives it 33.5 to 34.5 in y, so its bottom sits on the ground's
        // top.
        Rabbit.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        Rabbit.AddComponent<Rigidbody>();
        Rabbit.AddComponent<RabbitControl>();

        // The goal spans z 35.5 to 36.5 and OverGoal 36.5 to 37.5, so a runner enters OverGoal
        // right after crossing the goal box.
        Box("Goal", "Goal", new Vector3(0, 35, 36), new Vector3(10, 4, 1), true);
        Box("OverGoal", "OverGoal", new Vector3(0, 35, 37), new Vector3(10, 4, 1), true);
    }

    /// <summary>
    /// Position is the box's center and size its full extent; without a Rigidbody the box never
    /// moves and is only paired with colliders that have one.
    /// </summary>
    public static GameObject Box(string name, string tag, Vector3 position, Vector3 size, bool trigger)
    {
        var box = new GameObject(name) { tag = tag };
        box.transform.position = position;
        var collider = box.AddComponent<BoxCollider>();
        collider.size = size;
        collider.isTrigger = trigger;
        return box;
    }

    // A [SerializeField] field, set as the scene sets it.
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject Hidden(string name)
    {
        var hidden = new GameObject(name);
        // Deactivated before any script is added, so scripts added later get no Awake until
        // SetActive(true).
        hidden.SetActive(false);
        return hidden;
    }

    static GameObject Skin(string name)
    {
        var skin = Hidden(name);
        skin.AddComponent<Animator>();
        return skin;
    }

    static ParticleSystem Effect(string name) => new GameObject(name).AddComponent<ParticleSystem>();
}
