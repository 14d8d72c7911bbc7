// Stands in for UnityEngine.Joint2D, AnchoredJoint2D, HingeJoint2D, SpringJoint2D and DistanceJoint2D: plain stand-in (keeps its settings; joins nothing).
namespace UnityEngine
{
    /// <summary>
    /// Joint components that only store their anchor, distance and spring settings; unlike Unity's
    /// physics, nothing here links or constrains the bodies.
    /// </summary>
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    public class HingeJoint2D : AnchoredJoint2D { }

    public class SpringJoint2D : AnchoredJoint2D
    {
        public float distance = 1f;
        public bool autoConfigureDistance = true;
        public float dampingRatio;
        public float frequency = 1f;
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance = 1f;
        public bool autoConfigureDistance = true;
        public bool maxDistanceOnly;
    }
}
