// Stands in for UnityEngine.Effector2D, AreaEffector2D and PlatformEffector2D: plain stand-in (keeps its settings; pushes nothing).
namespace UnityEngine
{
    public class Effector2D : Behaviour
    {
        public bool useColliderMask = true;
        public int colliderMask = -1;
    }

    public class AreaEffector2D : Effector2D
    {
        public float forceAngle;
        public bool useGlobalAngle;
        public float forceMagnitude;
        public float forceVariation;
        public float drag;
        public float angularDrag;
    }

    public class PlatformEffector2D : Effector2D
    {
        public bool useOneWay = true;
        public float surfaceArc = 180f;
        public float rotationalOffset;
    }
}
