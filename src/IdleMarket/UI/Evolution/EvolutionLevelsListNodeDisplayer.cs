/*
 * Shows one evolution level's small icon in the level strip. The icon is loaded by name from the
 * asset provider, and the node is tweened to full scale when active or to 0.8 when inactive.
 */
using Zaltanix.Core.Game.AssetsProviders;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.IdleMarket.UI.Evolution
{
  public class EvolutionLevelsListNodeDisplayer : DisplayerBase<int>
  {
    [Inject] protected IAssetProvider AssetProvider { get; private set; }
    [SerializeField] private Image _icon;

    protected override void ShowInternal(int element)
    {
      var sprite = AssetProvider.ProvideResourceByName<Sprite>(CreateIconName(element));
      _icon.sprite = sprite;
    }

    public void AsActive(float duration = 0.4f)
    {
      _icon.transform.DOScale(1, duration);
    }

    public void AsInactive(float duration = 0.4f)
    {
      _icon.transform.DOScale(0.8f, duration);
    }

    /// <summary>
    /// Small icons are named evolution_icon_small_n. The overview panel uses the big variant
    /// instead.
    /// </summary>
    private static string CreateIconName(int level)
    {
      return $"evolution_icon_small_{level}";
    }
  }
}
