/*
 * Keeps polymorphic lists and a loose object serialized by reference. OnEnable, which also runs in
 * edit mode, fills any that are still null with default Cube and Thing entries and leaves values
 * that are already set untouched.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BuildingBlocks : MonoBehaviour
{
	[SerializeReference]
	public List<IShape> inventory;
	[SerializeReference]
	public System.Object bin;
	[SerializeReference]
	public List<System.Object> bins;

	private void OnEnable()
	{
		if (inventory == null) {
			inventory = new List<IShape>
			{
				new Cube { size = new Vector3(1, 1, 1) }
			};

			Debug.Log("Created list");
		} else
		{
			Debug.Log("Read list");
        }

		if (bins == null)
		{
			bins = new List<System.Object>
			{
				new Cube(),
				new Thing()
			};
		}

		if (bin == null)
		{
			// bin's declared type is System.Object, so it holds a whole List of objects here.
			bin = new List<System.Object>
			{
				new Cube()
			};
		}
	}
}

[System.Serializable] public class Thing { public int weight; }
[System.Serializable] public class Cube : IShape { public Vector3 size; }
