/*
 * On click, opens the target popup and, if the tab object has a ToggleGrid, selects its gold tab.
 */
using UnityEngine;

public class OpenShopPopup : MonoBehaviour 
{
	public Transform targetPopup;
	public Transform targetTab;

	void OnClick()
	{
		targetPopup.gameObject.SetActive(true);	
		ToggleGrid toggleGrid = targetTab.GetComponent<ToggleGrid>();
		if (toggleGrid) {
			toggleGrid.goldTab.value = true;
			toggleGrid.OnGoldTab(null);
		}
	}
}
