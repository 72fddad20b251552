// Stands in for the EnhancedUI.EnhancedScroller cell-view contract, written from its implementers in
// src/game/ui (BuildingCellView, LevelCellView): the scroller's bookkeeping properties and a refresh call.
namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerCellView
    {
        string cellIdentifier { get; set; }
        int cellIndex { get; set; }
        int dataIndex { get; set; }
        bool active { get; set; }

        void RefreshCellView();
    }
}
