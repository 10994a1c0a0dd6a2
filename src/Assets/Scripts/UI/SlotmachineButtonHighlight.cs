using System;
using Trollpants.CloudOnce;
using UnityEngine;

public class SlotmachineButtonHighlight : MonoBehaviour
{
	[SerializeField] GameObject _highlight;

	// Update is called once per frame
	void Update()
	{
		_highlight.SetActive(DateTime.Now > CloudVariables.SlotmachineAdSpinAvailable);
	}
}
