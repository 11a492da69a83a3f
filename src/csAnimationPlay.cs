using UnityEngine;

/// <summary>
/// Update is empty, so this component does nothing each frame.
/// </summary>
public class csAnimationPlay : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
	}
}
