/*
 * Activates the target popup's game object when this object is clicked.
 */
using UnityEngine;

public class OpenPopup : MonoBehaviour 
{
	public Transform targetPopup;

	void OnClick()
	{
		targetPopup.gameObject.SetActive(true);	
	}
}
