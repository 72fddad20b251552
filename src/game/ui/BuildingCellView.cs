/*
 * A row in a scrolling building list: SetData stores the building and labels the row with its Id,
 * SetCallback registers a handler, and a click passes the stored building to that handler.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using TMPro;
using zaltanix.buildings;

namespace zaltanix.game.ui
{
public class BuildingCellView : MonoBehaviour, IEnhancedScrollerCellView
{
    public delegate void OnSelectedBuilding(Building building);

    public TextMeshProUGUI text;

    
    public string cellIdentifier { get; set; }
    public int cellIndex { get; set; }
    public int dataIndex { get; set; }
    public bool active { get; set; }

    private Building _building;
    private OnSelectedBuilding _callback;

    /// <summary>
    /// Dropping the handler on disable leaves a recycled cell inert until SetCallback is called
    /// again; the null check in OnCellViewClick then turns clicks into no-ops.
    /// </summary>
    void OnDisable()
    {
        _callback = null;
    }

    public void SetData(Building data)
    {
        _building = data;
        text.text = "Building " + _building.Id;
    }

    public void SetCallback(OnSelectedBuilding callback)
    {
        _callback = callback;
    }

    public void OnCellViewClick()
    {
        if(_callback != null) {
            _callback(_building);
        }
    }

    public void RefreshCellView()
    {
        
    }
}
}
