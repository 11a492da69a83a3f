/*
 * On each enable, reads the scene's DiceType type string and writes the matching hint into bunsho.
 * Any type other than the four listed leaves the previous text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiceSeikouJoken : MonoBehaviour
{
    DiceType dicet;
    public Text bunsho;
    void Awake()
    {
        // Awake runs before OnEnable on the same object, so the lookup is in place for the first
        // OnEnable.
        dicet = FindObjectOfType<DiceType>();
    }
    void OnEnable()
    {
        if (dicet.type == "Search")
        {
            bunsho.text = "目が小さいほど\nいいことが起きそうだ";
        }
        else if (dicet.type == "firstroom")
        {
            bunsho.text = "10以下で成功";
        }
        else if (dicet.type == "kageroom")
        {
            bunsho.text= "9以下で成功\n4以下でさらに成功";
        }
        else if (dicet.type == "None")
        {
            bunsho.text = "ここで使っても\n何もなさそうだ";
        }

                 
    }


    // Update is called once per frame
    void Update()
    {

    }
}
