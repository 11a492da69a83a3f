/*
 * Hantei(num) reveals a random few of the hidden second children among gameObjects; a higher num
 * reveals fewer. It also asks Shikai to show messages according to this room's flags. Several of
 * the dekiru, kageroom, first and tokatsu flags can be set at once, so one call can start more
 * than one message coroutine. Hihyouji hides every second child again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RoomMeboshi : MonoBehaviour
{

    /// <summary>
    /// Found by name at Start. Hantei uses it to play the dice sound.
    /// </summary>
    private GameObject ADXManager;
    private bool hatsu;

    public List<GameObject> gameObjects = new List<GameObject>();
    public bool dekiru;
    Shikai shikai;

    public bool kageroom;

    public bool tokatsu;

    public static bool syori;

    public bool first;
    // Start is called before the first frame update
    void Start()
    {
        hatsu = true;
        ADXManager = GameObject.Find("ADXManager");
        shikai = FindObjectOfType<Shikai>();
    }

    // Update is called once per frame
    void Update()
    {
        
       
    }



    /// <summary>
    /// maxcount by num: 11 or more gives 1, 9 to 10 gives 2, 7 to 8 gives 3, 5 to 6 gives 4, 3 to 4
    /// gives 5, and 2 or less gives 6.
    /// </summary>
    public void Hantei(int num)
    {
        if (dekiru)
        {
            hatsu = false;
            int maxcount = 0;
            if (num > 10)
            {
                maxcount = 1;
            }
            else if (num > 8)
            {
                maxcount = 2;
            }
            else if (num > 6) 
            {
                maxcount = 3;
            }
            else if (num > 4)
            {
                maxcount = 4;
            }
            else if (num > 2)
            {
                maxcount = 5;
            }
            else
            {
                maxcount = 6;
            }

            List<GameObject> notNowObjects = new List<GameObject>();
            // 非表示（falseの）オブジェクトを "notNowObjects" リストに追加
            List<GameObject> nowObjects = new List<GameObject>();//探索済みリストを作ります

            // gameObjects リストから2つ以上の子オブジェクトを持つオブジェクトのみを対象に処理を行う。
            foreach (GameObject obj in gameObjects)
            {
                //子オブジェクトが2つ以上あるかどうか
                if (obj.transform.childCount >= 2)
                {


                    //２番目の子オブジェクト（インデックスが「1」）が非アクティブ（非表示）であるかどうか
                    if (!obj.transform.GetChild(1).gameObject.activeSelf && obj.activeSelf)
                    {
                        //非表示である場合の処理
                        notNowObjects.Add(obj);
                        //非表示のオブジェクトをリストに追加する処理。
                    }

                    // Inactive objects are neither reveal candidates nor counted as present.
                    if (obj.activeSelf)
                    {
                        nowObjects.Add(obj);
                    }
                }

            }



            // When no active candidate remains, the Hokaike message plays. The return also skips
            // the kageroom, first and tokatsu steps below.
            if (nowObjects.Count == 0)
            {
                shikai.Hokaike();
                return;
            }
            // When everything active is already revealed but shikai.able is true, execution
            // continues with maxcount 0. The dice sound plays and nothing is revealed.
            if (notNowObjects.Count == 0 && !shikai.able)
            {
                shikai.Monai();
                return;
            }
                // maxcount is capped by the number of hidden objects, and the pick is drawn from
                // those alone.
                maxcount = Mathf.Min(maxcount, notNowObjects.Count);

            // Example: num 7 gives maxcount 3, but with only 2 hidden candidates both of them are
            // revealed.
            List<GameObject> displaycheck = GetRandomUnique(notNowObjects, maxcount);
            ADXManager.GetComponent<S_ADXplayer>().ADX_Dice_Good();

            // 結果として得られたオブジェクトに対して処理を実施。
            foreach (GameObject obj in displaycheck)
            {

                //子オブジェクトの数が2以上かどうかを確認
                if (obj.transform.childCount >= 2)
                {
                    // 2番目の子オブジェクト（インデックスが「1」）を取得
                    Transform child = obj.transform.GetChild(1);

                    // 取得した子オブジェクトを「表示」する
                    Debug.Log($"オブジェクト: {obj.name}");
                    child.gameObject.SetActive(true);
                }
                else
                {
                    // 子オブジェクトが2つ以上ない場合の処理。
                    Debug.LogWarning($"{obj.name} には子オブジェクトが2つ以上ありません。");
                }
            }
        }
        // Runs whether or not dekiru is set. num 10 or more gives hint 1, 5 to 9 gives hint 2, and
        // 4 or less gives hint 3.
        if (kageroom)
        {
            if (num > 9)
            {
                shikai.KageHint(1);
            }else if (num > 4)
            {
                shikai.KageHint(2);
            }
            else
            {
                shikai.KageHint(3);
            }
        }

        if (first)
        {
            shikai.firstroom();
        }

        if (tokatsu)
        {
            shikai.nanimonai();
        }
    }

    /// <summary>
    /// Hides the index-1 child of every listed object, active or not.
    /// </summary>
    public void Hihyouji()
    {
        foreach (GameObject obj in gameObjects)
        {

           
                    // 2番目の子オブジェクト（インデックスが「1」）を取得
                    Transform child = obj.transform.GetChild(1);

                        child.gameObject.SetActive(false);

                  
          

        }
    }

    /// <summary>
    /// Sorts the list by a random key per element and takes the first count, so the picks are
    /// distinct. If count exceeds the list size, the whole shuffled list is returned.
    /// </summary>
    private List<GameObject> GetRandomUnique(List<GameObject> sourceList, int count) 
    {
        count = Mathf.Min(count, sourceList.Count);
        return sourceList.OrderBy(x => Random.value).Take(count).ToList();
    }
}
