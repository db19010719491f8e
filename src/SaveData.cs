/// <summary>
/// セーブデータ(SaveData.json)の中身
/// </summary>
[System.Serializable]
public class SaveData
{
    public bool FirstStartUp = true;   //初回起動
    public string Language = "Jp";     //言語 "Jp" / "En"
    public bool Small;                 //小さくなっている
    public int PlayerSkinNo;           //プレイヤーのスキン番号
    /// <summary>
    /// A player without a save file starts from these: 3 hit points and no coins.
    /// </summary>
    public int HitPoint = 3;           //体力
    public int Coin;                   //所持コイン
}
