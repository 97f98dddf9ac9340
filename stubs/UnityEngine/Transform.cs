// Stand-in for the Unity engine: Transform and RectTransform. They keep the hierarchy (parent, children,
// Find, SetParent); positions and sizes are plain stored values (world position = parent's + local, no
// rotation or scale applied), and no layout is computed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentValue;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            for (Transform t = p; t != null; t = t.parentValue)
                if (t == this) throw new InvalidOperationException("Cannot parent a transform under itself");
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 world = position;
            if (wasActive && p != null && !p.gameObject.activeInHierarchy) Lifecycle.Deactivate(go);
            parentValue?.children.Remove(this);
            parentValue = p;
            if (p != null)
            {
                p.children.Add(this);
                go.SetScene(p.gameObject.scene);
            }
            if (worldPositionStays) position = world;
            if (!wasActive && go.activeInHierarchy) Lifecycle.Activate(go);
        }

        internal void DetachForDestroy()
        {
            parentValue?.children.Remove(this);
            parentValue = null;
        }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                    if (child.gameObject.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>Takes the place of another transform on the same GameObject (AddComponent of a RectTransform).</summary>
        internal void TakeOver(Transform old)
        {
            parentValue = old.parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
            foreach (Transform child in old.children)
            {
                children.Add(child);
                child.parentValue = this;
            }
            old.children.Clear();
            localPosition = old.localPosition;
            localScale = old.localScale;
        }

        internal virtual void CopyValuesFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// anchoredPosition, sizeDelta, offsetMin and offsetMax are separate stored values here,
        /// while in Unity they are linked, so setting one changes the others.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        /// <summary>The rectangle in local space: its size is sizeDelta, placed around the pivot.</summary>
        public Rect rect
        {
            // Anchors are ignored. In Unity, sizeDelta equals the size only when anchorMin equals
            // anchorMax, and stretched anchors add the parent's size times their spread.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = sizeDelta;
            // Sets sizeDelta directly, while Unity sets it so that the rect ends up the given size
            // under the current anchors. The two agree only when the anchors are not stretched
            // along that axis.
            if (axis == Axis.Horizontal) s.x = size; else s.y = size;
            sizeDelta = s;
        }

        internal override void CopyValuesFrom(Transform other)
        {
            base.CopyValuesFrom(other);
            RectTransform o = other as RectTransform;
            if (o == null) return;
            sizeDelta = o.sizeDelta;
            anchoredPosition = o.anchoredPosition;
            anchorMin = o.anchorMin;
            anchorMax = o.anchorMax;
            pivot = o.pivot;
            offsetMin = o.offsetMin;
            offsetMax = o.offsetMax;
        }
    }
}
