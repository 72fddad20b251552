/*
 * Shows floating money labels. ShowMoneyFeedback takes a hidden label from the free stack, or
 * instantiates the prefab under this object when none is free. It sets the label's text and
 * position and queues it with the full duration. Update moves every shown label up and counts its
 * time down. When a label's time runs out it is hidden and pushed back for the next call.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils;
using TMPro;
using UnityEngine;

namespace Zaltanix.IdleMarket.Market
{
    /// <summary>
    /// Floating "+money" labels: each one (a copy of the Resources prefab "MoneyFeedback") rises from the
    /// given world point for a moment and is then kept for reuse.
    /// </summary>
    public class MarketVisualFeedbackSystem : MonoBehaviour
    {
        private class Feedback
        {
            public TextMeshPro label;
            public float timeLeft;
        }

        [SerializeField] private float _duration = 1f;
        [SerializeField] private float _rise = 2f;

        private readonly List<Feedback> _shown = new List<Feedback>();
        private readonly Stack<TextMeshPro> _free = new Stack<TextMeshPro>();

        public void ShowMoneyFeedback(double amount, Vector3 worldPosition)
        {
            // Reuse comes first, so a new instance is only made when every earlier label is still
            // on screen.
            TextMeshPro label = _free.Count > 0 ? _free.Pop() : Instantiate(Resources.Load<TextMeshPro>("MoneyFeedback"), transform);
            label.text = "+" + amount.ToShortUnitWithUnits();
            label.transform.position = worldPosition;
            label.gameObject.SetActive(true);
            _shown.Add(new Feedback { label = label, timeLeft = _duration });
        }

        private void Update()
        {
            // Walks backwards so that RemoveAt(i) does not shift the next entry to be checked into
            // an index already passed.
            for (int i = _shown.Count - 1; i >= 0; i--)
            {
                Feedback feedback = _shown[i];
                // The speed is _rise / _duration per second, so a label climbs about _rise units
                // over its life. With the defaults 2 and 1 that is 2 units per second for one
                // second.
                feedback.label.transform.position += Vector3.up * (_rise / _duration * Time.deltaTime);
                feedback.timeLeft -= Time.deltaTime;
                if (feedback.timeLeft <= 0f)
                {
                    // The label is hidden before it goes back on the free stack, so it only
                    // reappears when ShowMoneyFeedback sets new text and position.
                    feedback.label.gameObject.SetActive(false);
                    _free.Push(feedback.label);
                    _shown.RemoveAt(i);
                }
            }
        }
    }
}
