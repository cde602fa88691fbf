// Stand-in for the Unity engine: Transform. A child's world position is its parent's plus its local
// position; rotation and scale do not carry down the hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            // Unity's position applies the parent's rotation and scale to localPosition before
            // adding; this stub only adds, so the two agree only under unrotated, unscaled
            // parents.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Quaternion rotation
        {
            get => localRotation;
            set => localRotation = value;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>Moves this object under newParent (or to the scene's roots for null), keeping its world position when asked.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
            {
                return;
            }
            Vector3 world = position;
            bool wasInScene = gameObject.isInScene;
            PlayerLoop.ChangeHierarchy(gameObject, () =>
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                else
                {
                    PlayerLoop.roots.Remove(gameObject);
                }
                parentTransform = newParent;
                if (newParent != null)
                {
                    newParent.children.Add(this);
                }
                else
                {
                    gameObject.inSceneRoot = wasInScene;
                    if (wasInScene)
                    {
                        PlayerLoop.roots.Add(gameObject);
                    }
                }
                if (worldPositionStays)
                {
                    position = world;
                }
            });
        }
    }
}
