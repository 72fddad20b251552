using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.Tutorial
{
    /// <summary>
    /// The tutorial character's speech box. A line is typed out letter by letter; a tap while it
    /// types shows it whole, a tap on the whole line dispatches it.
    /// </summary>
    public class TutorialDialog : MonoBehaviour
    {
        /// <summary>
        /// The character's expression. The FSMs store it by value, so the order may not change.
        /// </summary>
        public enum Face
        {
            Neutral,
            Happy,
            Surprised
        }

        private const float CharactersPerSecond = 40f;

        [SerializeField] private TMP_Text _label;
        [SerializeField] private Button _button;
        // One object per Face, in the enum's order; only the shown face is active.
        [SerializeField] private GameObject[] _faces;

        private string _line = string.Empty;
        private float _typedCharacters;
        private Action _onLineDispatched;

        public bool IsTyping => _typedCharacters < _line.Length;

        private void Awake()
        {
            _button.onClick.AddListener(OnTapped);
        }

        public void Show(string line, Face face, Action onLineDispatched)
        {
            gameObject.SetActive(true);
            for (int i = 0; i < _faces.Length; i++)
            {
                _faces[i].SetActive(i == (int)face);
            }

            _line = line;
            _typedCharacters = 0;
            _label.text = string.Empty;
            _onLineDispatched = onLineDispatched;
        }

        public void Hide(Action onHidden)
        {
            _onLineDispatched = null;
            gameObject.SetActive(false);
            onHidden?.Invoke();
        }

        private void Update()
        {
            if (!IsTyping)
            {
                return;
            }

            _typedCharacters = Mathf.Min(_line.Length, _typedCharacters + CharactersPerSecond * Time.deltaTime);
            _label.text = _line.Substring(0, (int)_typedCharacters);
        }

        private void OnTapped()
        {
            if (IsTyping)
            {
                _typedCharacters = _line.Length;
                _label.text = _line;
                return;
            }

            Action onLineDispatched = _onLineDispatched;
            _onLineDispatched = null;
            onLineDispatched?.Invoke();
        }
    }
}
