using UnityEngine;

/// <summary>
/// Keeps the minimap camera looking straight down, whatever the parent's rotation.
/// </summary>
public class Mini_camera : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.eulerAngles = new Vector3(90, 0, 0);
    }
}
