using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The positions and depths of a seat's card slots, kept while the seats are swapped.
/// </summary>
public class CardsPosition {

	public List<Vector3> positions = new List<Vector3>();
	public List<int> depths = new List<int>();

	public void copyPosition(GameObject card)
	{
		positions.Add(card.transform.position);
		depths.Add(card.GetComponent<UISprite>().depth);
	}
}
