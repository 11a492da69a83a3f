/*
 * Browses effects by index. It shows the current index and name, Z and X step the index down or up
 * with wrapping between 0 and 99, and C spawns the current effect again. Each spawn creates
 * Effect[i] at height 0.2 if its name appears in Effect2Names, and at height 5 otherwise. Since i
 * starts at 0, Start spawns Effect[0].
 */
using UnityEngine;
using UnityEngine.UI;

public class csDemoSceneCode : MonoBehaviour 
{
	
	public string[] EffectNames;
	public string[] Effect2Names;
	public Transform[] Effect;
	public Text Text1;
	
	//このスクリプト内でしか使いません
	int i;
	
	int a = 0;
	
    void Start()
	{
	    //最初のプレハブ生成
	    Instantiate (Effect [i], new Vector3 (0, 5, 0), Quaternion.identity);
	}

	// Update is called once per frame
	void Update () 
	{
		//現在のプレハブ名を画面左上に表示        //iを1増やしてが人間が理解しやすい数値に変更した上で: で区切って
		Text1.text = (i + 1) + ":" + EffectNames [i];


		// "z" キーを入力したとき
		if (Input.GetKeyDown (KeyCode.Z)) 
		{
			if (i <= 0) {
				// The wrap to 99 assumes at least 100 entries in Effect and EffectNames.
				i = 99;	
			} else {
				i--;	
			}
			
			a=0;
			while(a < Effect2Names.Length){
				if(EffectNames[i] == Effect2Names[a]){
					//プレハブ生成
					Instantiate (Effect [i], new Vector3 (0, 0.2f, 0), Quaternion.identity);         
					break;
				}
				a++;
			}
			// a equals Effect2Names.Length only when the search ended without a match. A match
			// breaks out with a below that value, so the height-5 spawn is skipped.
			if(a++ == Effect2Names.Length){  
				//プレハブ生成
				Instantiate (Effect [i], new Vector3 (0, 5, 0), Quaternion.identity);         
			}
		}

		if (Input.GetKeyDown (KeyCode.X)) 
		{
			if (i < 99) {
				i++;	
			} else {
				i = 0;	
			}
			a=0;
			while(a < Effect2Names.Length){
				if(EffectNames[i] == Effect2Names[a]){
					//プレハブ生成
					Instantiate (Effect [i], new Vector3 (0, 0.2f, 0), Quaternion.identity);         
					break;
				}
				a++;
			}
			if(a++ == Effect2Names.Length){  
				//プレハブ生成
				Instantiate (Effect [i], new Vector3 (0, 5, 0), Quaternion.identity);         
			}
		}
		
		if (Input.GetKeyDown (KeyCode.C)) 
		{
			a=0;
			while(a < Effect2Names.Length){
				if(EffectNames[i] == Effect2Names[a]){
					//プレハブ生成
					Instantiate (Effect [i], new Vector3 (0, 0.2f, 0), Quaternion.identity);         
					break;
				}
				a++;
			}
			if(a++ == Effect2Names.Length){  
				//プレハブ生成
				Instantiate (Effect [i], new Vector3 (0, 5, 0), Quaternion.identity);         
			}

		}
	}

}
