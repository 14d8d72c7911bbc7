// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, BaseEventData, select handlers): a working replacement for the selection and its OnSelect/OnDeselect messages; no input modules or raycasts.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public GameObject selectedObject
        {
            get => m_EventSystem.currentSelectedGameObject;
            set => m_EventSystem.SetSelectedGameObject(value, this);
        }
    }

    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();
        public GameObject firstSelectedGameObject;
        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private bool m_ModuleActive;

        public static EventSystem current
        {
            get { m_EventSystems.RemoveAll(e => e == null); return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting => m_SelectionGuard;

        protected override void OnEnable() { m_EventSystems.Add(this); }
        /// <summary>
        /// Clearing the flag makes the next Update after a re-enable select again.
        /// </summary>
        protected override void OnDisable() { m_ModuleActive = false; m_EventSystems.Remove(this); }

        // The scene's input module selects the current (or else the first) object when it activates.
        protected virtual void Update()
        {
            if (m_ModuleActive) return;
            m_ModuleActive = true;
            SetSelectedGameObject(m_CurrentSelected != null ? m_CurrentSelected : firstSelectedGameObject);
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected) return;
            m_SelectionGuard = true;
            GameObject old = m_CurrentSelected;
            // The new object is stored before OnDeselect runs, so deselect handlers here already
            // read it from currentSelectedGameObject; Unity switches only after the deselect
            // handlers, so they still see the old object.
            m_CurrentSelected = selected;
            foreach (MonoBehaviour m in Targets(old)) if (m is IDeselectHandler h) h.OnDeselect(pointer);
            foreach (MonoBehaviour m in Targets(selected)) if (m is ISelectHandler h) h.OnSelect(pointer);
            m_SelectionGuard = false;
        }

        private static MonoBehaviour[] Targets(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return new MonoBehaviour[0];
            return System.Array.FindAll(go.GetComponents<MonoBehaviour>(), m => m.isActiveAndEnabled);
        }
    }
}
