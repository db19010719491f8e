/*
 * Shows one randomly chosen gameplay tip in a UI text when the panel starts, or clears that text
 * on the first start-up. Start reads the language and first-start flag from the SystemSettings
 * component on the scene object named "System", fills an eight-entry tip array in that language,
 * and displays one entry.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LoadPanel : MonoBehaviour
{
	GameObject SystemObj;
	SystemSettings SystemSettings;

	// Helpに表示するテキスト
	[SerializeField]private Text TipsText;

	/// <summary>
	/// Needs an active object named "System" that carries SystemSettings. The integer overload of
	/// Random.Range excludes its upper bound, so the chosen index runs from 0 to 7.
	/// </summary>
	private void Start()
	{
		//ゲームオブジェクトを取得
		SystemObj = GameObject.Find("System");

		//SystemSettingsの変数を取得
		SystemSettings = SystemObj.GetComponent<SystemSettings>();

		// 初回起動のときにTIPSを表示しない
		if(!SystemSettings.LoadedData.FirstStartUp)
		{
			//ヒントを保持する配列
			string[] Help = new string[8];
			// 言語が日本語のとき
			if(SystemSettings.LoadedData.Language == "Jp")
			{
				// Help.Length.ToString("D2") pads the array size to two digits, so each prefix
				// reads like "(00/08)": the index counts from 00 while the total stays 08.
				Help[0] = "(00/" + Help.Length.ToString("D2") + "): ダッシュをしている間はダッシュボーナスが得られるが、敵を避けづらくなる。";
				Help[1] = "(01/" + Help.Length.ToString("D2") + "): 狼は穴と川は飛び越せないが、丸太は飛び越える。";
				Help[2] = "(02/" + Help.Length.ToString("D2") + "): ゲームオーバーになるとアイテムの殆どは失われるが、「大きなトランプ」は失われない。";
				Help[3] = "(03/" + Help.Length.ToString("D2") + "): 体力を回復するとき、ケーキよりもエナジードリンクのほうがお得だ。";
				Help[4] = "(04/" + Help.Length.ToString("D2") + "): 丸太に真上から乗ると、ダメージを受けない。";
				Help[5] = "(05/" + Help.Length.ToString("D2") + "): 設定画面では音量の調節ができる。";
				Help[6] = "(06/" + Help.Length.ToString("D2") + "): 「'DRINK ME'ドリンク」を飲むと、小さくなって敵が避けやすくなる。";
				Help[7] = "(07/" + Help.Length.ToString("D2") + "): ゴール直前にダッシュジャンプをしてスコアを増やそう。";
			}
			// 言語が英語のとき
			else if(SystemSettings.LoadedData.Language == "En")
			{
				// For any language other than "Jp" or "En", every entry stays null and the
				// displayed text is just "TIPS ".
				Help[0] = "(00/" + Help.Length.ToString("D2") + "): You can get Dash Bonus while dashing, but get hard to avoid the enemy.";
				Help[1] = "(01/" + Help.Length.ToString("D2") + "): The wolf cannot over the hole and the river, but jumps over the timber.";
				Help[2] = "(02/" + Help.Length.ToString("D2") + "): Most of the items are lost after the Game Over, but 'A Big Playing Card' are not lost.";
				Help[3] = "(03/" + Help.Length.ToString("D2") + "): When heal the health, a energy drink are better than cakes.";
				Help[4] = "(04/" + Help.Length.ToString("D2") + "): If you ride on a timber from directly above, you won't receive the damage.";
				Help[5] = "(05/" + Help.Length.ToString("D2") + "): You can adjust the volume on the setting screen.";
				Help[6] = "(06/" + Help.Length.ToString("D2") + "): ''DRINK ME' Drink' make you small to avoid enemies easily.";
				Help[7] = "(07/" + Help.Length.ToString("D2") + "): Do the dash jump just before the goal to increase your score.";
			}
			// ヒントをランダムで選出
			int i = UnityEngine.Random.Range(0, Help.Length);
			// TIPS表示
			TipsText.text = "TIPS " + Help[i];
		}
		else
		{	// 初回起動のとき、TIPSを表示しなくする
			TipsText.text = "";
		}
	}
}
