// Stand-in for Unity's Component, Behaviour, MonoBehaviour, Transform and RectTransform: the
// hierarchy, world positions as the parent's plus the local one, enabling and coroutines.
// Written from the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool enabledState;
        internal bool started;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public string tag => go.tag;

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        internal virtual bool WantsEnabled => true;

        /// <summary>
        /// Sends Awake the first time its object is active, then OnEnable or OnDisable when the
        /// enabled state changes.
        /// </summary>
        internal void Refresh()
        {
            if (Messages.held > 0 || destroyed) return;
            bool active = go.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                if (destroyed) return;
                active = go.activeInHierarchy;
            }
            bool on = active && WantsEnabled;
            if (on == enabledState) return;
            enabledState = on;
            if (!on) (this as MonoBehaviour)?.StopAllCoroutines();
            Messages.Send(this, on ? "OnEnable" : "OnDisable");
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (enabledState)
            {
                enabledState = false;
                (this as MonoBehaviour)?.StopAllCoroutines();
                Messages.Send(this, "OnDisable");
            }
            if (awoken) Messages.Send(this, "OnDestroy");
            (this as MonoBehaviour)?.StopAllCoroutines();
            if (!(this is Transform)) go.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Refresh();
            }
        }

        internal override bool WantsEnabled => m_Enabled;

        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!isActiveAndEnabled || destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because {name} is inactive.");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in coroutines.ToList()) coroutine.Stop();
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // World position is the parent's world position plus localPosition, with no parent
            // rotation or scale applied; Unity also applies the parent's rotation and scale, so
            // the two agree only while every parent is unrotated and unscaled.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Euler(value.eulerAngles - parentTransform.rotation.eulerAngles); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            // Only the world position is kept when worldPositionStays is true; Unity also keeps
            // the world rotation and scale.
            if (worldPositionStays) position = world;
            Messages.RefreshTree(gameObject);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public bool IsChildOf(Transform other)
        {
            for (var t = this; t != null; t = t.parentTransform)
            {
                if (t == other) return true;
            }
            return false;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Size comes from sizeDelta alone, whatever the anchors; in Unity, sizeDelta is added to
        /// the area the anchors span in the parent, so with stretched anchors the real rect is
        /// larger. SetSizeWithCurrentAnchors likewise only writes sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size;
            else sizeDelta.y = size;
        }
    }
}
