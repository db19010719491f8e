/*
 * Keeps the stage's running state and the counters the player script writes, and turns button and
 * pickup events into effects: GameStart flags the run, starts the BGM and starts the player,
 * GetCake and GetCoin raise the loaded save's hit points and coins, and GameClear and GameOver
 * show their panels. Start must have run before any of these, since the settings and the audio
 * source are only looked up there.
 */
using UnityEngine;

/// <summary>
/// ステージの進行を管理するクラス
/// </summary>
public class GameDirector : MonoBehaviour
{
    private GameObject SystemObj;
    private SystemSettings SystemSettings;
    [HideInInspector]
    public AudioSource Aud;    //ステージBGM

    [SerializeField]
    private PlayerControl PlayerControl;
    [SerializeField]
    private GameObject ClearPanel;     //クリア画面
    [SerializeField]
    private GameObject GameOverPanel;  //ゲームオーバー画面

    //ゲームの状態とPlayerControlが書き込む実績用の変数------------------------------------
    [HideInInspector]
    public bool GameProcessing;
    [HideInInspector]
    public bool Heal = true;       //ダメージを受けていない
    [HideInInspector]
    public int Acv14Count;         //DefenseLessCount
    [HideInInspector]
    public bool Acv15 = true;      //ケーキを取っていない
    [HideInInspector]
    public int Acv16Count;         //コイン取得数
    [HideInInspector]
    public bool Acv18;             //ゴール追加エリア到達

    void Start()
    {
        SystemObj = GameObject.Find("System");
        SystemSettings = SystemObj.GetComponent<SystemSettings>();
        Aud = GetComponent<AudioSource>();
    }
    //スタートボタン
    public void GameStart()
    {
        GameProcessing = true;
        Aud.Play();
        PlayerControl.StartRun();
    }
    //ダッシュボタンを離したとき
    public void EndDash()
    {
        PlayerControl.Dash(false);
    }
    public void GetCake()
    {
        // Only the in-memory save changes; from the default of 3, one cake gives 4.
        SystemSettings.LoadedData.HitPoint++;
    }
    public void GetCoin()
    {
        SystemSettings.LoadedData.Coin++;
    }
    public void GameClear()
    {
        ClearPanel.SetActive(true);
    }
    public void GameOver()
    {
        GameOverPanel.SetActive(true);
    }
}
