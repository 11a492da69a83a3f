/*
 * At Start, checks the two check positions for colliders on targetLayer, using boxes whose half
 * extents are checkSize. Unless both checks find something, the object deactivates itself. Calling
 * hakkou switches on both lights.
 */
using UnityEngine;

public class KokeHaitch : MonoBehaviour
{
	//他のオブジェクトの位置を指定
	public GameObject checkPos1;
    public GameObject checkPos2;

    //指定位置がどのレイヤーか
    public LayerMask targetLayer;

    //四角形の大きさ
    public Vector3 checkSize = Vector3.one * 0.5f;

    public GameObject light1;
    public GameObject light2;
    
    void Start()
	{
        bool check1 = Physics.CheckBox(checkPos1.transform.position, checkSize, Quaternion.identity, targetLayer);
        bool check2 = Physics.CheckBox(checkPos2.transform.position, checkSize, Quaternion.identity, targetLayer);

        if (check1 && check2)
		{
			ProcessA();
		}
		else
		{
			ProcessB();
		}
	}
	private void ProcessA()
	{
   
    }
    private void ProcessB()
    {
        gameObject.SetActive(false);
    }


    public void hakkou()
    {
        light1.SetActive(true);
        light2.SetActive(true);
    }

}
