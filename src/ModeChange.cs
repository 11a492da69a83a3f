using UnityEngine;

public class ModeChange : MonoBehaviour
{
    public GameObject GM;
    private bool on;
    private bool delete;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        on = false;
        // delete mirrors GM's inactive state so the first toggle flips the real state.
        delete = !GM.activeSelf;
    }

    // Update is called once per frame
    void Update()
    {
        // Holding Space while pressing C toggles GM.
        if (Input.GetKey(KeyCode.Space))
        {
            on = true;
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            on = false;
        }
        if (Input.GetKeyDown(KeyCode.C) && on)
        {
            if (delete==false)
            {
                GM.SetActive(false);
                delete = true;
            }
            else
            {
                GM.SetActive(true);
                delete = false;
            }
        }
    }
}
