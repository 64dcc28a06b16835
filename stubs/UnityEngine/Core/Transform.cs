// Stand-in for the UnityEngine engine (object hierarchy and placement); not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        protected internal Transform() { }

        // Place and parent taken over when a RectTransform replaces the plain Transform.
        internal void CopyPlaceFrom(Transform old)
        {
            localPos = old.localPos;
            localRot = old.localRot;
            localScl = old.localScl;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            foreach (Transform c in old.children)
            {
                children.Add(c);
                c.parentTransform = this;
            }
        }

        // ---- local values ----

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        // ---- world values (through the parent chain) ----

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }
        // The world scale, ignoring the skew rotated parents would give (as the engine's).
        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRot) * (inParent - localPos), localScl);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRot * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            if ((object)p == parentTransform) return;
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make a Transform a child of itself or of its own children.");
                return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasLive = go.IsLive;
            SceneManagement.SceneData oldScene = go.scene.Data;

            if (parentTransform != null) parentTransform.children.Remove(this);
            else if (go.sceneData != null) go.sceneData.roots.Remove(go);
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
                go.sceneData = null;
                go.isAsset = false;
            }
            else
            {
                // Back to being a root: stays in the scene it was in.
                SceneManagement.SceneManager.MoveToScene(go, oldScene);
            }

            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
                localScale = Divide(worldScale, parentScale);
            }
            if (wasLive != go.IsLive) Messages.RefreshTree(go);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                List<GameObject> roots = Siblings();
                roots.Remove(go);
                roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
                return;
            }
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        List<GameObject> Siblings()
        {
            return go.sceneData != null ? go.sceneData.roots : new List<GameObject> { go };
        }

        // True for this transform itself and for anything below p.
        public bool IsChildOf(Transform p)
        {
            if ((object)p == null) return false;
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == p) return true;
            }
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the children, so reparenting or destroying children inside a
            // foreach still visits each child that was there at the start, unlike Unity, whose
            // enumerator reads the live child list by index and skips children moved away during
            // the loop.
            return children.ToArray().GetEnumerator();
        }
    }
}
