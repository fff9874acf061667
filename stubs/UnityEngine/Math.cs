// Stand-in for the Unity engine, not Unity's code: maths and rays.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up
		{
			get { return new Vector3(0, 1, 0); }
		}

		public float magnitude
		{
			get { return (float) Math.Sqrt(x * x + y * y + z * z); }
		}

		/// <summary>
		/// A zero vector gives NaN components here, unlike Unity, which sets a vector too small to
		/// normalize to zero.
		/// </summary>
		public void Normalize()
		{
			this = this * (1 / magnitude);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Math.Clamp(t, 0, 1);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0, 0, 0, 1); }
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * (float) Math.PI / 360;
			axis = axis * (float) Math.Sin(half);
			return new Quaternion(axis.x, axis.y, axis.z, (float) Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float length = (float) Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Quaternion turned = rotation * new Quaternion(point.x, point.y, point.z, 0) * Inverse(rotation);
			return new Vector3(turned.x, turned.y, turned.z);
		}
	}

	public static class Mathf
	{
		public static float Round(float f)
		{
			return (float) Math.Round(f);
		}

		public static int RoundToInt(float f)
		{
			return (int) Math.Round(f);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static float Range(float minInclusive, float maxInclusive)
		{
			return random.Next(16777217) / 16777216f * (maxInclusive - minInclusive) + minInclusive;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>
		/// Each active Collider counts as a box of its size, centred on its transform and turned
		/// with it. A ray that starts inside a box hits it at distance 0, unlike Unity, which
		/// ignores colliders the ray starts in.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			foreach (GameObject gameObject in GameObject.all)
			{
				foreach (Component component in gameObject.components)
				{
					Collider collider = component as Collider;
					float distance = collider != null && gameObject.activeInHierarchy ? Distance(ray, collider) : float.PositiveInfinity;
					if (distance <= maxDistance)
					{
						maxDistance = distance;
						hitInfo.point = ray.origin + ray.direction * maxDistance;
						hitInfo.collider = collider;
					}
				}
			}
			return hitInfo.collider != null;
		}

		static float Distance(Ray ray, Collider box)
		{
			Quaternion inverse = Quaternion.Inverse(box.transform.rotation);
			Vector3 origin = inverse * (ray.origin - box.transform.position);
			Vector3 direction = inverse * ray.direction;
			float[] from = { origin.x, origin.y, origin.z };
			float[] along = { direction.x, direction.y, direction.z };
			float[] half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
			float near = 0;
			float far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float a = (-half[i] - from[i]) / along[i];
				float b = (half[i] - from[i]) / along[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near <= far ? near : float.PositiveInfinity;
		}
	}
}
