/*
 * Moves the player character. Update casts a 1-unit ray downward to decide grounding, picks the
 * run or dash speed cap, sets animator flags and paces footstep and voice clips with DateTime
 * timers. FixedUpdate writes ForwardSpeed into the Rigidbody, growing it 10% per step during play
 * and shrinking it 5% per step afterwards. JumpTrigger only raises a flag that the next Update
 * turns into an impulse, and Dash sets the dash flag and toggles its particles. Collisions and
 * triggers feed enemy hits, holes, water, the goal, cakes and coins into GameDirector and into
 * HitPoint in SystemSettings.LoadedData.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// プレイヤーの挙動に関するprivate変数とメソッド群
/// </summary>
public class PlayerControl : MonoBehaviour
{
    private GameObject SystemObj;
    private SystemSettings SystemSettings;
    private AudioSource Aud;
    [HideInInspector]
    public Transform PlayerTransform;
    private Rigidbody rb;
    private CapsuleCollider CPCollider;
    private Animator PlayerAnim;

    [SerializeField]
    private GameObject PlayerSkinSD;

    [SerializeField]
    private GameObject[] PlayerSkin;
    private Ray Ray;
    private RaycastHit HitGround;

    //ゲームの状態に関する変数------------------------------------
    [SerializeField]
    private GameDirector GameDirector;
    [SerializeField]
    private GameObject Camera;
    private Vector3 CameraPosition;
    private float ForwardSpeed;    //プレイヤーの前進速度
    private float BaseForwardSpeed;//基本の前進速度
    private float ForwardSpeedMAX; //ダッシュ時の前進速度

    //ダッシュに関する変数 ------------------------------------
    private bool DashButtonDown;
    private float DashSpeed;
    [SerializeField]
    private GameObject DashEffectObj;
    private ParticleSystem DashEffect;
    /// <summary>
    /// Seconds between dash voice clips. LastDashTime starts at DateTime.MinValue, so the first
    /// dash voices at once; the jump and footstep timers below work the same way.
    /// </summary>
    private float DashSECycle;
    private DateTime LastDashTime;

    //ジャンプに関する変数 ------------------------------------
    private float JumpPower;
    private bool JumpButtonDown;
    private float JumpSECycle;
    private DateTime LastJumpTime; //ジャンプSE間隔計算用
    private float FootSECycle;
    private DateTime LastStepTime; //足音SE間隔計算用

    //地面判定に関する変数 ------------------------------------
    [HideInInspector]
    public bool OnGround;

    //ダメージに関する変数------------------------------------
    [SerializeField]
    private GameObject DamageEffectObj;
    private ParticleSystem DamageEffect;
    [SerializeField]
    private GameObject PlasmaEffectObj;  //当たり判定の確認用(常時非表示)
    [HideInInspector]
    public ParticleSystem PlasmaEffect;//当たり判定の確認用エフェクト(常時非表示)

    //死亡演出に関する変数------------------------------------
    private bool FallDeath;    //穴・水死亡判定(アニメーションの上書きを防ぐ)
    private float RayHitDis;//レイと地面の距離

    //SEに関する変数------------------------------------
    [SerializeField]
    private AudioClip DashVoice;    //ダッシュ声
    [SerializeField]
    private AudioClip JumpVoice01;  //ジャンプ声01
    [SerializeField]
    private AudioClip JumpVoice02;  //ジャンプ声02
    [SerializeField]
    private AudioClip JumpStep;     //ジャンプ足音
    [SerializeField]
    private AudioClip DamageSE;     //ダメージ音
    [SerializeField]
    private AudioClip DeadVoice01;  //死亡声01
    [SerializeField]
    private AudioClip DeadVoice02;  //死亡声02
    [SerializeField]
    private AudioClip DeadVoice03;  //死亡声03
    [SerializeField]
    private AudioClip DeadVoice04;  //死亡声04
    [SerializeField]
    private AudioClip DeadVoice05;  //死亡声(死亡時)
    [SerializeField]
    private AudioClip GoalVoice;    //ゴール声
    [SerializeField]
    private AudioClip ClearVoice;   //ゲームクリア声
    [SerializeField]
    private AudioClip ClearMusic;   //クリアジングル
    [SerializeField]
    private AudioClip HoleSound;    //落下音
    [SerializeField]
    private AudioClip WaterSound;   //溺死音
    [SerializeField]
    private AudioClip GameOverSE;   //ゲームオーバー音
    [SerializeField]
    private AudioClip FootStepsSE;  //足音(走行用)
    [SerializeField]
    private AudioClip CakePickSE;   //ケーキ取得音
    [SerializeField]
    private AudioClip CoinPickSE;   //コイン取得音

    //-----------------------------------------------
    private void Awake()
    {
        // ForwardSpeed starts at 0 and FixedUpdate only multiplies it, so the player stays put
        // until StartRun seeds a nonzero value.
        ForwardSpeed = 0;
        BaseForwardSpeed = 6;
        ForwardSpeedMAX = BaseForwardSpeed;
        DashSECycle = 2.426f;
        JumpPower = 6.5f;
        JumpButtonDown = false;
        DashButtonDown = false;
        JumpSECycle = 0.258f;
        FootSECycle = 0.389f;
        DashSpeed = 9.75f;
        OnGround = true;
        FallDeath = false;
    }
    void Start()
    {
        SystemObj = GameObject.Find("System");
        SystemSettings = SystemObj.GetComponent<SystemSettings>();

        Aud = GetComponent<AudioSource>();             //AudioSource
        PlayerTransform = GetComponent<Transform>();   //プレイヤーのTransform
        rb = GetComponent<Rigidbody>();                //Rigidbody
        CPCollider = GetComponent<CapsuleCollider>();   //プレイヤーの判定
        DashEffect = DashEffectObj.GetComponent<ParticleSystem>();     //ダッシュ用エフェクト
        DamageEffect = DamageEffectObj.GetComponent<ParticleSystem>();//ダメージ用エフェクト
        PlasmaEffect = PlasmaEffectObj.GetComponent<ParticleSystem>();//プレイヤー判定確認用エフェクト

        // Small swaps in the SD skin and shrinks the capsule to height 1.25, centred 0.5 up, to
        // match it. Otherwise PlayerSkinNo must be a valid index into PlayerSkin.
        if (!SystemSettings.LoadedData.Small)
        {
            PlayerSkin[SystemSettings.LoadedData.PlayerSkinNo].SetActive(true);
            PlayerAnim = PlayerSkin[SystemSettings.LoadedData.PlayerSkinNo].GetComponent<Animator>();
        }
        else
        {
            PlayerSkinSD.SetActive(true);
            PlayerAnim = PlayerSkinSD.GetComponent<Animator>();

            CPCollider.height = 1.25f;  //あたり判定変更
            CPCollider.center = new Vector3(0f, 0.5f, 0f);
        }
    }
    //ゲーム開始時の処理
    public void StartRun()
    {
        //初速の微調整
        PlayerAnim.SetBool("Run", true);    //発進アニメーション開始
        // FixedUpdate multiplies this by 1.1 each step, e.g. 0.1·1.1^43 ≈ 6.0 reaches the run cap
        // after 43 steps. Because 0.1 is below the 0.25 stop threshold, GameProcessing must be
        // true by the next FixedUpdate, or the else branch there resets the seed to 0.
        ForwardSpeed = 0.1f;
    }
    //ボタンによるジャンプ
    public void JumpTrigger()
    {
        if (GameDirector.GameProcessing)
        {
            if (OnGround)
            {
                JumpButtonDown = true;

                //呻き声& ジャンプSE	※2つ同時になると鳴りがうるさいので時間差を設ける。
                if ((DateTime.Now - LastJumpTime).TotalSeconds >= JumpSECycle)
                {
                    RandomizeSE(JumpVoice01, JumpVoice02);
                    Aud.PlayOneShot(JumpStep);
                    LastJumpTime = DateTime.Now;
                }
            }
        }
    }
    //フレーム毎の処理
    void Update()
    {
        // TransformDirection makes the ray follow the player's local down. The ray is 1 unit long,
        // longer than the 0.75 contact band tested below.
        Ray = new Ray(PlayerTransform.position, PlayerTransform.TransformDirection(Vector3.down));   //足元にRayを出す
        float MaxDistance = 1.0f;

        if (Physics.Raycast(Ray, out HitGround, MaxDistance))
        {
            RayHitDis = HitGround.distance; //Rayが当たった距離

            // Only colliders tagged Terrain count; a hit on anything else within range still marks
            // the player airborne.
            if (HitGround.collider.tag == "Terrain")
            {
                OnGround = true;
            }
            else
            {
                OnGround = false;
            }
        }
        else
        {
            OnGround = false;
        }

        // Grounded needs both a Terrain hit and a distance of at most 0.75, e.g. a Terrain hit at
        // 0.9 counts as airborne and turns on the Jump animation. Here & on bools evaluates both
        // sides but gives the same result as &&.
        if (RayHitDis <= 0.75f & OnGround == true)  //地面に触れられる範囲
        {
            OnGround = true;
            PlayerAnim.SetBool("Jump", false);
            if (GameDirector.GameProcessing)
            {
                if (!DashButtonDown)        //走行
                {
                    ForwardSpeedMAX = BaseForwardSpeed; //前進速度 非ダッシュ時
                    PlayerAnim.SetBool("Dash", false);
                    FootSECycle = 0.389f;
                }

                else //ダッシュ
                {
                    ForwardSpeedMAX = DashSpeed;    //前進速度 ダッシュ時
                    PlayerAnim.SetBool("Dash", true);
                    FootSECycle = 0.2f;

                    if ((DateTime.Now - LastDashTime).TotalSeconds >= DashSECycle)  //ダッシュSE間隔判定
                    {
                        Aud.PlayOneShot(DashVoice); //ダッシュSE
                        LastDashTime = DateTime.Now;
                    }
                }

                //足音
                if ((DateTime.Now - LastStepTime).TotalSeconds >= FootSECycle)  //足音SE間隔判定
                {
                    Aud.PlayOneShot(FootStepsSE);   //足音SE
                    LastStepTime = DateTime.Now;    //SE鳴管
                }
            }
        }
        else
        {
            OnGround = false;
            PlayerAnim.SetBool("Jump", true);
            // In the air the cap drops to run speed even while dash is held, and FixedUpdate
            // clamps ForwardSpeed down to it. DashButtonDown stays set, so landing restores the
            // dash cap.
            ForwardSpeedMAX = BaseForwardSpeed;  //前進速度 エアボーン時

            DashEffect.Stop();  //エアボーン時はダッシュエフェクト停止
        }

        //ジャンプ
        if (JumpButtonDown == true)
        {
            JumpButtonDown = false;
            // The impulse adds JumpPower upward plus a fifth of the current forward velocity, e.g.
            // 1.95 forward at dash speed 9.75. The flag is cleared so each request gives exactly
            // one impulse.
            rb.AddForce(0, JumpPower, rb.velocity.z * 0.2f, ForceMode.Impulse); //ジャンプ
        }
    }
    //ダッシュ
    public void Dash(bool dash)
    {
        if (GameDirector.GameProcessing) //ゲームがクリアもしくはオーバーしていない
        {
            DashButtonDown = dash;  //ダッシュボタンを押した演出
            if (dash == true)
            {
                DashEffect.Play();  //ダッシュエフェクト
            }
            else
            {
                DashEffect.Stop();
            }
        }
    }
    //一定間隔毎の処理
    void FixedUpdate()
    {
        //プレイヤーを前進させる
        if (OnGround == true)
        {
            // Velocity is overwritten only when grounded, zeroing x and setting z to ForwardSpeed.
            // In the air the body keeps its physics velocity, including the jump's forward push.
            rb.velocity = new Vector3(0, rb.velocity.y, ForwardSpeed);
        }

        //プレイヤー加速処理
        if (GameDirector.GameProcessing)
        {
            ForwardSpeed *= 1.1f;   //前進速度増加
            // Clamping to the current cap also pulls speed down at once when the cap falls, e.g.
            // from 9.75 to 6 on releasing dash.
            ForwardSpeed = Mathf.Clamp(ForwardSpeed, 0, ForwardSpeedMAX);
        }

        //プレイヤー減速処理
        else if (!GameDirector.GameProcessing & ForwardSpeed > 0.25f)
        {
            ForwardSpeed *= 0.95f;  //前進速度だんだん減少
            ForwardSpeed = Mathf.Clamp(ForwardSpeed, 0, ForwardSpeedMAX);
            DashButtonDown = false;

            ForwardSpeedMAX = BaseForwardSpeed; //前進速度 クリア時
            DashEffect.Stop();  //エフェクトが残らないように
        }
        else //停止
        {
            ForwardSpeed = 0;
            PlayerAnim.SetBool("Run", false);
        }

        if (FallDeath) //穴水死亡判定為アニメーションの上書きを防ぐ
        {
            // Fall deaths make the body kinematic, so this Translate sinks it 0.1 units per fixed
            // step regardless of physics.
            PlayerTransform.Translate(0, -0.1f, 0);
        }
    }

    //衝突判定
    private void OnCollisionEnter(Collision Other)
    {
        // Airborne frames stop the dash particles, so landing with dash still held restarts them
        // here.
        if (DashButtonDown)
        {
            DashEffect.Play();  //障害物衝突時にエフェクトがリザルトに映らないように
        }

        //衝突時に敵にあたったら(ゲーム進行中のみ)
        if (Other.gameObject.tag == "Enemy" & GameDirector.GameProcessing)
        {
            GameDirector.Heal = false;

            // HP is decremented on every enemy collision while the game runs, including repeated
            // contacts with the same enemy.
            SystemSettings.LoadedData.HitPoint--;   //HitPoint減少
            GameDirector.Acv14Count++;              //DefenseLessCount加算

            DamageEffect.Play();  //ダメージエフェクト

            //呻き声
            RandomizeSE(DeadVoice01, DeadVoice02, DeadVoice03, DeadVoice04);

            //ダメージ
            Aud.PlayOneShot(DamageSE);

            // Reaching 0 or below stops the game, removes the capsule collider, freezes the body
            // and leaves 1.2 s for the Dead animation before DeadMethod runs.
            if (SystemSettings.LoadedData.HitPoint <= 0)
            {
                GameDirector.GameProcessing = false;
                GameDirector.Aud.Stop();
                GameDirector.EndDash();
                Destroy(CPCollider);

                rb.isKinematic = true;          //Rigidbodyの動き停止
                PlayerAnim.SetBool("Dead", true);
                Invoke("DeadMethod", 1.2f);
            }
        }
    }

    //トリガー情報
    private void OnTriggerEnter(Collider Other)
    {
        //ゴール
        if (Other.gameObject.tag == "Goal")
        {
            // Clearing GameProcessing makes FixedUpdate decelerate the player to a stop while
            // ClearMethod waits 1.5 s before the clear sequence.
            GameDirector.GameProcessing = false;
            GameDirector.Aud.Stop();
            GameDirector.EndDash();

            PlayerAnim.SetBool("Dash", false);
            DashEffect.Stop();  //ゴール時にエフェクト停止

            //ゴール
            Aud.PlayOneShot(GoalVoice);
            StartCoroutine("ClearMethod");
        }

        //ゴール追加エリア
        if (Other.gameObject.tag == "OverGoal")
        {
            GameDirector.Acv18 = true;
        }

        //穴
        if (Other.gameObject.tag == "Hole")
        {
            Aud.PlayOneShot(HoleSound);    //落下音
            Invoke("SpecialDeath", 0);
        }

        //水溜まり
        if (Other.gameObject.tag == "Water")
        {
            Aud.PlayOneShot(WaterSound);    //溺死音
            Invoke("SpecialDeath", 0);
        }

        //ケーキ
        if (Other.gameObject.tag == "Cake")
        {
            Aud.PlayOneShot(CakePickSE);
            GameDirector.GetCake();
            GameDirector.Acv15 = false;
        }

        //コイン
        if (Other.gameObject.tag == "Coin")
        {
            Aud.PlayOneShot(CoinPickSE);
            GameDirector.GetCoin();
            GameDirector.Acv16Count++;
        }
    }
    //穴や水に落ちた際の死亡処理
    void SpecialDeath()
    {
        GameDirector.GameProcessing = false;
        GameDirector.Aud.Stop();
        GameDirector.EndDash();
        GameDirector.Heal = false;

        //穴水に落ちたらHitPoint減少
        SystemSettings.LoadedData.HitPoint -= 3;

        DamageEffect.Play();  //ダメージエフェクト

        // FallDeath makes FixedUpdate sink the body and stops DeadMethod from freezing the
        // animator.
        FallDeath = true;
        ForwardSpeed = 0;
        rb.isKinematic = true;          //Rigidbodyの動き停止

        //呻き声
        RandomizeSE(DeadVoice01, DeadVoice02, DeadVoice03, DeadVoice04);
        Invoke("DeadMethod", 1.2f);
    }

    //死亡処理
    void DeadMethod()
    {
        if (!FallDeath)
        {
            // Enemy deaths freeze the Dead animation in its pose 1.2 s in; fall deaths leave the
            // animator running.
            PlayerAnim.speed = 0;
        }

        Aud.PlayOneShot(GameOverSE);
        Aud.PlayOneShot(DeadVoice05);
        // GameDirector.GameOver therefore runs 3.05 s after death: 1.2 s to reach DeadMethod plus
        // 1.85 s here.
        Invoke("GameOver", 1.85f);
    }

    //クリア処理
    IEnumerator ClearMethod()
    {
        yield return new WaitForSeconds(1.5f);
        GameDirector.GameClear();
        // The position is read after the 1.5 s wait. The look target takes the camera's x and z
        // but a fixed height of 33.5.
        CameraPosition = Camera.transform.position;

        PlayerTransform.LookAt(new Vector3(CameraPosition.x, 33.5f, CameraPosition.z));  //カメラを向かせる
        Aud.PlayOneShot(ClearVoice);
        Aud.PlayOneShot(ClearMusic);
        PlayerAnim.SetBool("Win", true);　//プレイヤーキャラがアニメーション
    }
    void GameOver()
    {
        GameDirector.GameOver();
    }

    /// <summary>
    /// ランダムなSEの再生
    /// </summary>
    /// <param name="clips">SE</param>
    void RandomizeSE(params AudioClip[] clips)
    {
        //randomIndexに、0から"引数の数しかない配列の要素数"-1までの値をランダムに入れる
        //最大値は除外される
        int randomIndex = UnityEngine.Random.Range(0, clips.Length);

        //上記のindexで選ばれたSEを鳴らす。
        Aud.PlayOneShot(clips[randomIndex]);
    }
}
