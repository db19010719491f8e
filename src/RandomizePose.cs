using UnityEngine;

/// <summary>
/// タイトル放置時キャラクターアニメーションをランダムに行うクラス
/// </summary>
public class RandomizePose : MonoBehaviour
{
    private Animator PlayerAnim;
    // Start is called before the first frame update
    void Start()
    {
        PlayerAnim = gameObject.GetComponent<Animator>();
        // Picks an integer from 0 to 4; 5 is excluded.
        PlayerAnim.SetInteger("RandomPose", UnityEngine.Random.Range(0, 5));
    }
}
