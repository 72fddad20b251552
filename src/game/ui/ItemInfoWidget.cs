/*
 * A pop-up panel that shows an item's id, type, categories and description key, filled when it is
 * enabled and hidden on the next left mouse press.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using TMPro;
using UnityEngine;

namespace zaltanix.game.ui
{
public class ItemInfoWidget : MonoBehaviour
{
    public TMP_Text nameLabel;
    public TMP_Text typeLabel;
    public TMP_Text categoriesLabel;
    public TMP_Text descriptionLabel;
    public Item item { get; private set; }

    public void SetItem(Item newItem)
    {
        item = newItem;
    }

    /// <summary>
    /// SetItem must run first; the labels are written here from the stored item, so changing the
    /// item while the panel is open does not update them.
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
        nameLabel.text = item.Id;
        typeLabel.text = item.Type.ToString();
        // Categories are joined with a comma and space, e.g. two categories appear as "A, B".
        categoriesLabel.text = string.Join(", ", new List<ItemCategory>(item.Categories).ConvertAll(i => i.ToString()).ToArray());
        descriptionLabel.text = item.DescriptionKey;
    }

    private void Update()
    {
        // Any left mouse press anywhere, on the panel itself included, closes it.
        if (Input.GetMouseButtonDown(0))
        {
            Disable();
        }
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
}
