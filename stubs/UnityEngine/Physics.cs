// Stand-in for the Unity engine: colliders and rigid bodies. They keep the state that the code
// sets and reads.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.Scale(size, transform.lossyScale)); } }
    }
    /// <summary>
    /// Its bounds ignore radius and offset and come from the base class's position-and-scale box;
    /// Unity's circle bounds follow the radius.
    /// </summary>
    public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }

    public class Rigidbody2D : Component
    {
        bool sleeping;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
        public bool IsAwake() { return !sleeping; }
        public void MovePosition(Vector2 p) { position = p; }
        /// <summary>
        /// Velocity changes at once here; Unity applies the force at the next physics step.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }
}
