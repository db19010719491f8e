/*
 * Moves a rabbit back and forth along x between -2 and 2 at a random speed, facing its direction
 * of travel, and destroys it on touching the player or a Destroyer or NoSpawnArea trigger. Update
 * clamps the position and flips Turn at either edge; FixedUpdate sets velocity and rotation from
 * Turn.
 */
using UnityEngine;

/// <summary>
/// ウサギの挙動制御クラス
/// </summary>
public class RabbitControl : MonoBehaviour
{
    private Rigidbody rb;

    private Vector3 RabbitCoord;
    private float AxisSpeed;    //横の移動速度
    private int SpeedMin;       //速度下限
    private int SpeedMax;       //速度上限
    private float AxisRes;      //横の移動端
    private bool Turn;

    //------------------------------------
    private void Awake()
    {
        SpeedMin = 1;
        SpeedMax = 8;
        AxisRes = 2.0f;
    }

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The int overload of Random.Range excludes its maximum, so the speed is a whole number
        // from 1 to 7, never 8.
        AxisSpeed = UnityEngine.Random.Range(SpeedMin, SpeedMax);
    }
    // Update is called once per frame
    void Update()
    {
        //クランプ範囲外に行かないように
        RabbitCoord = transform.position;
        RabbitCoord.x = Mathf.Clamp(RabbitCoord.x, -AxisRes, AxisRes);
        transform.position = RabbitCoord;

        // Exact equality works because Clamp returns AxisRes itself on overshoot. Turn starts
        // false, so the rabbit first moves right.
        if (RabbitCoord.x == AxisRes)   //移動端に到達したら戻る
        {
            Turn = true;
        }
        else if (RabbitCoord.x == -AxisRes)
        {
            Turn = false;
        }
    }
    void FixedUpdate()
    {
        //ウサギを横方向に移動させる
        if (Turn)
        {
            rb.velocity = new Vector3(-AxisSpeed, 0, 0);         //左へ移動
            rb.rotation = Quaternion.AngleAxis(270, Vector3.up); //反転させる
        }

        else
        {
            rb.velocity = new Vector3(AxisSpeed, 0, 0);         //右へ移動
            rb.rotation = Quaternion.AngleAxis(90, Vector3.up); //反転させる
        }
    }

    private void OnCollisionEnter(Collision Other)
    {
        //プレイヤーと接触したら消滅
        if (Other.gameObject.tag == "Player")
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider Other)
    {
        //衝突時にDestroy-------------
        if (Other.gameObject.tag == "Destroyer" || Other.gameObject.tag == "NoSpawnArea")
        {
            Destroy(gameObject);
        }
    }
}
