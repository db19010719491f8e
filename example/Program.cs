// The example: plays Unity's part for the title and one stage on the real scripts, tapping the
// buttons as a player taps them.
using UnityEngine;

var stage = new Stage();
Engine.Run(0.5f);
Console.WriteLine("Loading tip: " + stage.TipsText.text);
Console.WriteLine("Title pose: " + stage.TitleAnimator.GetInteger("RandomPose"));

stage.GameDirector.GameStart();         // スタートボタン
Engine.Run(2.5f);
stage.PlayerControl.JumpTrigger();      // ジャンプボタン: ウサギを飛び越す
Engine.Run(1.5f);
stage.PlayerControl.Dash(true);         // ダッシュボタン
Engine.Run(1);
stage.PlayerControl.Dash(false);
for (int i = 0; i < 300 && !stage.ClearPanel.activeSelf && !stage.GameOverPanel.activeSelf; i++)
{
    Engine.Run(0.1f);
}
Engine.Run(1);

var save = GameObject.Find("System").GetComponent<SystemSettings>().LoadedData;
Console.WriteLine("HitPoint: " + save.HitPoint + ", coins: " + save.Coin);
Console.WriteLine("Screen: " + (stage.ClearPanel.activeSelf ? "clear" : stage.GameOverPanel.activeSelf ? "game over" : "none"));
