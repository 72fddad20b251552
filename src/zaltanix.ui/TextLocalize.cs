using TMPro;
using UnityEngine;

namespace zaltanix.ui
{
    /// <summary>Shows the text of its key, from its sheet, on the text component beside it.</summary>
    public class TextLocalize : MonoBehaviour
    {
        public string key;
        [SerializeField] private string _sheet = "UI";

        public void Localize()
        {
            GetComponent<TMP_Text>().text = Language.Get(key, _sheet);
        }
    }
}
