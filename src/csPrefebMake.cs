/*
 * Spawns MakePrefeb as a child at Start. While DeadTime is positive, Update schedules the child's
 * destruction DeadTime seconds ahead and spawns a replacement once the child is gone. With
 * DeadTime of 0 or less, the first child is kept.
 */
using UnityEngine;

public class csPrefebMake : MonoBehaviour
{
    public Transform MakePrefeb;
    private Transform _MakePrefeb;
    public float DeadTime;

    void Start()
    {
	    _MakePrefeb = (Transform)Instantiate( MakePrefeb,transform.position, Quaternion.identity);
        _MakePrefeb.transform.parent = this.transform;
     }


    void Update()
    {
        if (DeadTime <= 0) return;

	    if( _MakePrefeb )
	    {        
		    //DeadTime秒後に
		    Destroy(_MakePrefeb.gameObject , DeadTime);	 
	    }
        if (!_MakePrefeb )
        {
            _MakePrefeb = (Transform)Instantiate(MakePrefeb, transform.position, Quaternion.identity);
            _MakePrefeb.transform.parent = this.transform;
        }
    }
}
