// Stands in for the engine's (Unity) UI: UnityEngine.UI (Selectable, Button, Toggle, ToggleGroup,
// Graphic, Image, RawImage, ScrollRect, the layout components and LayoutRebuilder; no layout is
// computed, as there is no renderer, but the aspect ratio fitter's height), Canvas and
// CanvasGroup, and the procedural image asset (UnityEngine.UI.ProceduralImage). Clicks reach them
// through the typed commands.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        /// <summary>
        /// Does nothing here; Unity makes this the event system's selected object.
        /// </summary>
        public void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField] UnityEvent m_OnClick = new UnityEvent();
        public UnityEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        /// <summary>
        /// Invokes onClick even when interactable is false; Unity ignores clicks on a button that
        /// is not interactable or not active.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => m_OnClick.Invoke();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group { get => m_Group; set => m_Group = value; }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            // Other toggles in the group are turned off through isOn, which notifies them even
            // after SetIsOnWithoutNotify; Unity turns them off without notifying in that case.
            if (value && m_Group)
                foreach (Toggle t in FindObjectsOfType<Toggle>().Where(t => t != this && t.m_Group == m_Group && t.m_IsOn))
                    t.isOn = false;
            if (notify)
                onValueChanged.Invoke(value);
        }
        /// <summary>
        /// Ignores interactable, unlike Unity, which drops the click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!m_IsOn || !m_Group || m_Group.allowSwitchOff)
                isOn = !m_IsOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
    }

    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Filled }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] float m_VerticalNormalizedPosition = 1;
        public float verticalNormalizedPosition { get => m_VerticalNormalizedPosition; set => m_VerticalNormalizedPosition = Mathf.Clamp01(value); }
    }

    public class HorizontalLayoutGroup : MonoBehaviour { }
    public class VerticalLayoutGroup : MonoBehaviour { }

    /// <summary>Keeps its object's height at width / aspectRatio (width controls height) after each frame's updates.</summary>
    public class AspectRatioFitter : MonoBehaviour
    {
        [SerializeField] float m_AspectRatio = 1;
        public float aspectRatio { get => m_AspectRatio; set => m_AspectRatio = value; }

        void LateUpdate()
        {
            var rect = (RectTransform)transform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.x / aspectRatio);
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage : Image
    {
        [SerializeField] float borderWidth;
        public float BorderWidth { get => borderWidth; set => borderWidth = value; }
    }
}
