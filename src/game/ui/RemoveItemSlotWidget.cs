/*
 * Marker component with no behaviour: dropping an inventory icon onto an object carrying it
 * removes that item.
 */
using zaltanix.corebase;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.game.ui
{
public class RemoveItemSlotWidget : MonoBehaviour
{

}
}
