/*
 * Tilts this object with the arrow keys, up to 15 degrees on x and z, and swaps paired objects to
 * show which way it leans. In each pair one object is active, chosen by the sign of the current
 * angle.
 */
using UnityEngine;

public class angl : MonoBehaviour
{
    //カップ
    public GameObject R1;
    public GameObject R2;
    public GameObject L1;
    public GameObject L2;
    public GameObject U1;
    public GameObject U2;
    public GameObject D1;
    public GameObject D2;


    void Start()
    {
        R1.SetActive(true);
        R2.SetActive(false);
        L1.SetActive(true);
        L2.SetActive(false);

        U1.SetActive(true);
        U2.SetActive(false);
        D1.SetActive(true);
        D2.SetActive(false);
    }

    void Update()
    {
        float x = transform.eulerAngles.x;
        float z = transform.eulerAngles.z;

        // Euler angles come back as 0 to 360, so 350 becomes -10 before it is compared with the
        // limits.
        if (x > 180) x -= 360;
        if (z > 180) z -= 360;

        // The limit checks this frame's angle before rotating, so 14.95 can step to 15.05.
        if (Input.GetKey(KeyCode.LeftArrow) && z < 15)
        {
            transform.Rotate(new Vector3(0, 0, 0.1f));
        }

        if (Input.GetKey(KeyCode.RightArrow) && z > -15)
        {
            transform.Rotate(new Vector3(0, 0, -0.1f));
        }

        if (Input.GetKey(KeyCode.UpArrow) && x < 15)
        {
            transform.Rotate(new Vector3(0.1f, 0, 0));
        }

        if (Input.GetKey(KeyCode.DownArrow) && x > -15)
        {
            transform.Rotate(new Vector3(-0.1f, 0, 0));
        }

        //左
        if (z < 0)
        {
            // A negative z shows R2 and L1; at exactly 0 neither branch runs and the pairs keep
            // their last state, and the same holds for x below.
            R1.SetActive(false);
            R2.SetActive(true);

            L2.SetActive(false);
            L1.SetActive(true);
        }

        //右
        if (z > 0)
        {
            R1.SetActive(true);
            R2.SetActive(false);

            L2.SetActive(true);
            L1.SetActive(false);
        }



        //下
        if (x < 0)
        {
            D1.SetActive(false);
            D2.SetActive(true);

            U2.SetActive(false);
            U1.SetActive(true);
        }



        //上
        if (x > 0)
        {
            D1.SetActive(true);
            D2.SetActive(false);

            U2.SetActive(true);
            U1.SetActive(false);
        }
    }
}
