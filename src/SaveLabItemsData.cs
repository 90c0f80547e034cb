/*
 * A plain class with only an empty constructor; it holds no data.
 */
using UnityEngine;

public class SaveLabItemsData
{
	public SaveLabItemsData()
	{
	}
}
