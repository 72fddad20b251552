/*
 * Animates a UI bar that may have an end cap. Initialize caches the bar's starting size and the
 * cap's height, and it must run before Expand or Shrink, which read those cached values. Expand
 * and Shrink return DOTween sequences that change the bar's height and slide the cap.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.UI.Widgets
{
	public class Strip : MonoBehaviour
	{
		[SerializeField, Header("References")]
		protected Image _body;
		[SerializeField]
		protected Image _end;

		protected RectTransform _endRect;
		protected RectTransform _bodyRect;

		protected float _originalWidth;
		protected float _originalHeight;
		protected float _endHeight;

		protected Color _color;
		public Color color
		{
			get { return _color; }
			set
			{
				// This setter applies the color at once, unlike ChangeColor, which tweens to it.
				_color = value;
				_body.color = value;
                if (HasEnd) {
                    _end.color = value;
                }
			}
		}
		protected bool HasEnd { get { return _end != null; } }

		public void Initialize()
		{
			_bodyRect = GetComponent<RectTransform>();
			_originalWidth = _bodyRect.sizeDelta.x;
			_originalHeight = _bodyRect.sizeDelta.y;

			if(HasEnd)
			{
				_endRect = _end.GetComponent<RectTransform>();
				_endHeight = _endRect.rect.height;
			}
		}

		public void ChangeColor(Color color, float duration = 0.2f)
		{
			// The target color is stored immediately, so the color getter already returns it while
			// the tween is still running.
			_color = color;
			_body.DOColor(color, duration);
			if(HasEnd)
			{
				_end.DOColor(color, duration);
			}
		}

		public virtual Sequence Expand(float size, float duration = 0.2f)
		{
			Sequence sequence = DOTween.Sequence();

			// The width stays at the cached original and only the height becomes size; a 120-wide
			// bar with size 300 targets (120, 300).
			Vector2 body_target = new Vector2(_originalWidth, size);

			sequence.Append(_bodyRect.DOSizeDelta(body_target, duration).SetEase(Ease.OutBack));

			if(HasEnd)
			{
				// Join, rather than Append, makes the cap move down by its own height while the
				// body grows.
				sequence.Join(_endRect.DOAnchorPos(new Vector2(0, -_endHeight), duration));
			}

			return sequence;
		}

		public virtual Sequence Shrink(float size, float duration = 0.2f)
		{
			Sequence sequence = DOTween.Sequence();

			Vector2 body_target = new Vector2(_originalWidth, size);

			// Unlike Expand, this tween has no OutBack ease, so the shrink does not overshoot.
			sequence.Append(_bodyRect.DOSizeDelta(body_target, duration));
			if(HasEnd)
			{
				sequence.Join(_endRect.DOAnchorPos(new Vector2(0, 0), duration));
			}

			return sequence;
		}
	}
}
