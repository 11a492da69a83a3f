/*
 * On Start, looks up five scene objects by name, choosing the set by junban. Each object is added
 * to rm's gameObjects list and moved to the transform at the same index. An index past the end of
 * transforms, or a null entry, leaves that object where it is.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemYobu : MonoBehaviour
{
    GameObject[] objects; // 配列で保存
    public List <Transform> transforms; // 配列で保存
    public int junban;
    public RoomMeboshi rm;
 
    void Start()
    {
        // junban must be 1 or 2. Otherwise objects stays null, and reading its Length in the loop
        // below throws.
        if(junban==1)
        {     
            objects = new GameObject[5];

            GameObject gameObject1 = GameObject.Find("Item1 (1)");
            objects[0] = gameObject1;

            gameObject1 = GameObject.Find("Item1 (2)");
            objects[1] = gameObject1;

            gameObject1 = GameObject.Find("Item1 (3)");
            objects[2] = gameObject1;

            gameObject1 = GameObject.Find("Item1 (4)");
            objects[3] = gameObject1;

            gameObject1 = GameObject.Find("kogen");
            objects[4] = gameObject1;


        }
        else if (junban == 2)
        {
            objects = new GameObject[5];

            GameObject gameObject2 = GameObject.Find("Item1 (5)");
            objects[0] = gameObject2;

            gameObject2 = GameObject.Find("Item1 (6)");
            objects[1] = gameObject2;

            gameObject2 = GameObject.Find("Item1 (7)");
            objects[2] = gameObject2;

            gameObject2 = GameObject.Find("Item1 (8)");
            objects[3] = gameObject2;

            gameObject2 = GameObject.Find("KariObject");
            objects[4] = gameObject2;


        }
        for (int i = 0; i < objects.Length; i++)
        {

            // Objects are added to rm's list in array order, before their positions are set.
            rm.gameObjects.Add(objects[i]);
            // Positionを設定
            if (i < transforms.Count && transforms[i] != null) // 配列の範囲内か確認
            {
                objects[i].transform.position = transforms[i].position; // Positionをセット
            }
        }


    }

   
}
