/*
 * Loads SaveData.json from persistentDataPath into LoadedData during Awake, or default values when
 * the file is absent; unreadable JSON throws and leaves LoadedData null.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// セーブデータを読み込むクラス("System"オブジェクトに付ける)
/// </summary>
public class SystemSettings : MonoBehaviour
{
    [HideInInspector]
    public SaveData LoadedData;

    // 他のスクリプトのStartより先に読み込む
    private void Awake()
    {
        string FilePath = Application.persistentDataPath + "/SaveData.json";
        if (File.Exists(FilePath))
        {
            LoadedData = JsonUtility.FromJson<SaveData>(File.ReadAllText(FilePath));
        }
        else
        {
            LoadedData = new SaveData();    //セーブが無いときは初期値
        }
    }
}
