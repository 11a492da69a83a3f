/*
 * Component holding an editable list of objects; its Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemUse : MonoBehaviour
{
	public List<GameObject> objects = new List<GameObject>();

	private void Start()
	{
	}

	private void Update()
	{
	}
}
