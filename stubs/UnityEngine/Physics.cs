// Stand-in for the engine's physics (UnityEngine), not the engine: bodies, colliders and wheels
// hold their state and nothing is simulated. A force or torque changes the velocity at once by its
// ForceMode; wheels are grounded when the host says so; rays test the bounds of the colliders.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, angularDrag = 0.05F;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
		}

		// There is no inertia tensor: a torque changes the spin as a force changes the velocity.
		Vector3 Change(Vector3 v, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return v / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				case ForceMode.Impulse: return v / mass;
				default: return v;
			}
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - transform.TransformPoint(centerOfMass));
		}
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }
		/// <summary>
		/// The stub sets the transform at once, where the engine moves the body during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
	}

	public class PhysicMaterial
	{
		public float dynamicFriction = 0.6F, staticFriction = 0.6F, dynamicFriction2, staticFriction2, bounciness;
		public Vector3 frictionDirection2;
		public PhysicMaterialCombine frictionCombine, bounceCombine;
	}

	public enum PhysicMaterialCombine { Average, Minimum }

	public class Collider : Component
	{
		public bool isTrigger;
		public PhysicMaterial material = new PhysicMaterial();
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.rigidbody != null)
						return t.rigidbody;
				return null;
			}
		}
		/// <summary>
		/// Colliders that do not override this, such as capsules, wheels and terrain, have empty
		/// bounds at their object's position here, so a ray almost never hits them. In the engine,
		/// a collider's bounds cover its whole shape.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = new Vector3(1, 1, 1);
		public override Bounds bounds
		{
			get
			{
				Vector3 r = transform.right * size.x, u = transform.up * size.y, f = transform.forward * size.z;
				Vector3 s = new Vector3(Math.Abs(r.x) + Math.Abs(u.x) + Math.Abs(f.x), Math.Abs(r.y) + Math.Abs(u.y) + Math.Abs(f.y), Math.Abs(r.z) + Math.Abs(u.z) + Math.Abs(f.z));
				return new Bounds(transform.TransformPoint(center), s);
			}
		}
	}

	public class CapsuleCollider : Collider { }
	public class TerrainCollider : Collider { }

	public class Terrain : Component
	{
		public TerrainData terrainData;
	}

	public class TerrainData
	{
		public PhysicMaterial physicMaterial;
	}

	public struct WheelFrictionCurve
	{
		public float extremumValue;
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point, normal;
	}

	public class WheelCollider : Collider
	{
		/// <summary>
		/// Here rpm is a plain field that nothing updates. In the engine it is read-only and
		/// reports how fast the wheel turns.
		/// </summary>
		public float radius = 0.5F, suspensionDistance = 0.3F, motorTorque, brakeTorque, steerAngle, rpm;
		public WheelFrictionCurve forwardFriction, sidewaysFriction;
		// Set by the host, as the ground under the wheel.
		public bool isGrounded;
		public WheelHit groundHit;
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = groundHit;
			return isGrounded;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81F, 0);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, ~4);
		}

		// The nearest collider in the layer mask whose bounds the ray enters within maxDistance;
		// as in the engine, a ray that starts inside a collider does not hit it.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			foreach (Collider c in Engine.Colliders())
			{
				if ((layerMask & 1 << c.gameObject.layer) == 0)
					continue;
				Bounds b = c.bounds;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(d[i]) < 1e-8F)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i])
							far = float.NegativeInfinity;
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
					if (Math.Min(t1, t2) > near)
					{
						near = Math.Min(t1, t2);
						axis = i;
					}
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near > far || near < 0 || near > maxDistance || near >= hitInfo.distance)
					continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = -Math.Sign(d[axis]);
				hitInfo = new RaycastHit { point = origin + d * near, normal = normal, distance = near, collider = c };
			}
			return hitInfo.collider != null;
		}
	}
}
