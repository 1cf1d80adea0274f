using UnityEngine;

/// <summary>
/// Shop tabs; the gold tab shows the gold grid.
/// </summary>
public class ToggleGrid : MonoBehaviour
{
    public UIToggle goldTab;

    public GameObject goldGrid;

    public void OnGoldTab(GameObject sender)
    {
        goldGrid.SetActive(true);
    }
}
