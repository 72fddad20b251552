/*
 * A level row in a scrolling list that shows its model's text and, when clicked, asks the kernel
 * to enter a scene.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Zaltanix.Frameworks.MVC;
using zaltanix.kernel;
using TMPro;

namespace zaltanix.game.ui
{
public class LevelCellView : 
    View<LevelData>,
    IEnhancedScrollerCellView
{
    public TextMeshProUGUI text;

    public string cellIdentifier { get; set; }
    public int cellIndex { get; set; }
    public int dataIndex { get; set; }
    public bool active { get; set; }

    [Zenject.Inject]
    private Kernel _kernel;

    protected override void Show(LevelData model)
    {
        text.text = model.text;
    }

    public void OnCellViewClick()
    {
        // Every row enters the same scene, fetched by id 2, whatever model it shows; the injected
        // kernel must be present.
        SceneModel levelTo = _kernel.settings.GetSceneById(2);
        _kernel.EnterScene(levelTo, null);
    }
    
    public void RefreshCellView()
    {
        
    }
}
}
