/*
 * Plays walking sounds for Player. On the frame a WASD key goes down while standing, it plays a
 * slip and a cloth sound. After that it alternates right and left step clips, each with a random
 * cloth clip, whenever the step source falls silent, and adds rare random slips. Movement is
 * detected by comparing the position with the midpoint of the last two recorded positions.
 */
using UnityEngine;

public class S_FootstepSC : MonoBehaviour
{
    //足音のオーディオソースコンポーネント
    public AudioSource stepSource;
    //歩行（スリップも）のオーディオソースコンポーネント
    public AudioSource slipSource;
    //衣服のオーディオソースコンポーネント
    public AudioSource clothSource;
    
    //足音のオーディオクリップ
    public AudioClip[]footstepsL = new AudioClip[10];
    //足音のオーディオクリップ
    public AudioClip[]footstepsR = new AudioClip[10];
    //滑るスリップ音のオーディオクリップ
    public AudioClip[]slip = new AudioClip[2];
    //衣服の音素材（１つ目）
    public AudioClip firstCloth;
    //衣服の音素材
    public AudioClip[]cloth = new AudioClip[7];
    //プレイヤーのゲームオブジェクト
    public GameObject Player;
    /// <summary>
    /// Positions from the previous two frames, updated at the end of Update.
    /// </summary>
    Vector3 BeforeV;
    Vector3 BeforeV2;
    //一つ前とさらにその一つ前の歩行のスイッチ
    int flag;
    /// <summary>
    /// Becomes 1 only on a frame a WASD key goes down while flag is 0, so the opening slip plays
    /// once per start. Any frame without such a key press resets it to 0.
    /// </summary>
    int flag2;
    int randSt;
    //スリップ音ランダム値
    float randSl;
    //衣服のランダム値
    int randCl;

    void Start()
    {
        BeforeV = Player.transform.position;
        BeforeV2 = BeforeV;
    }

    void Update()
    {
         //ゲームオブジェクトがnullか確認
        if(Player != null)
        {
            //開始歩行
            if(Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
            {
                //Flag1(足音)の状態推移（どちらか１つの足が前）
                if(flag == 0)
                {
                    flag2 = 1;
                }
            }
            else
            {
                flag2 = 0;
            }
            //最初の一歩目は滑らないようにスリップ音を初めに一回だけならす
            if(flag2 == 1)
            {
                slipSource.PlayOneShot(slip[0]);
                //各歩行のときに摩擦音源からも音を発生させ衣服の質感を上げる
                clothSource.PlayOneShot(firstCloth);
                flag2 = 2;
            }

            //１つ前と最新の自分の中間点が自分の場所と異なることを確認
            if(BeforeV / 2  + BeforeV2 / 2  != Player.transform.position)
            {
                //Flag1(足音)の状態推移（どちらか１つの足が前）
                if(flag == 0)
                {
                    flag = 1;
                }
            }
            else
            {
                //動いていない時はstand状態にする
                flag = 0;
            }

            // flag 1 is the first right step, which waits for any slip sound to end. After that, 2
            // plays a left step and 3 a right step, alternating, each only when stepSource is
            // silent, so the cadence follows clip length.
            if(flag != 0)
            {
                if(!stepSource.isPlaying)
                {
                    if(flag == 1)
                    {
                        //滑って進んでいる最中は歩行音が鳴らないように条件分岐
                        if(!slipSource.isPlaying)
                        {
                            //footstepsRの要素からランダムで0~8を取得
                            randSt = Random.Range(0,9);
                            //素材の要素から０~５を取得
                            randCl = Random.Range(0,6);
                            // Random.Range with ints excludes the upper bound, so step indices run
                            // 0 to 8 and cloth indices 0 to 5.
                            stepSource.PlayOneShot(footstepsR[randSt]);
                            //素材もランダムにする
                            clothSource.PlayOneShot(cloth[randCl]);
                            flag = 2;
                        }
                    }
                    else if(flag == 2)
                    {
                        //要素の数を変えて左の音も出す
                        randSt = Random.Range(0,9);
                        randCl = Random.Range(0,6);
                        stepSource.PlayOneShot(footstepsL[randSt]);
                        clothSource.PlayOneShot(cloth[randCl]);
                        flag = 3;
                    }else if(flag == 3)
                    {
                        randSt = Random.Range(0,9);
                        randCl = Random.Range(0,6);
                        stepSource.PlayOneShot(footstepsR[randSt]);
                        clothSource.PlayOneShot(cloth[randCl]);
                        flag = 2;
                        Debug.Log(randSt);
                    }
                }
                //滑る確率を調べる
                randSl = Random.value;
                //滑ってない時の確率
                if(randSl > 0.9985)
                {
                    //「すっ」っというスリップ音
                    slipSource.PlayOneShot(slip[0]);
                }
                // Each moving frame has a 0.15% chance of each slip; at 60 frames per second that
                // is about 0.09 of each per second.
                if(randSl < 0.0015)
                {
                    //「ズざざざ」というスリップ音
                    slipSource.PlayOneShot(slip[1]);
                }
            }
            
            //自分の位置を記録
            BeforeV2 = BeforeV;
            // Positions are recorded even while standing, so the midpoint tracks the player and
            // flag returns to 0 on the second frame after it stops.
            BeforeV = Player.transform.position;
        }
    }
}
