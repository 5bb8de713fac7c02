// Stand-in for the Unity engine (not the engine): the vector, rotation, colour and bounds
// values this project uses. Rotations follow the engine's order: Z, then X, then Y.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public float magnitude
		{
			get { return (float) Math.Sqrt(x * x + y * y + z * z); }
		}

		/// <summary>
		/// A zero-length vector makes this division NaN, and Math.Clamp passes NaN through, so this
		/// stub returns NaN where Unity returns 0 for a near-zero denominator.
		/// </summary>
		public static float Angle(Vector3 from, Vector3 to)
		{
			double cos = (from.x * to.x + from.y * to.y + from.z * to.z) / (from.magnitude * to.magnitude);
			return (float) (Math.Acos(Math.Clamp(cos, -1.0, 1.0)) * 180.0 / Math.PI);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float f)
		{
			return new Vector3(a.x * f, a.y * f, a.z * f);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);
		}

		private static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float) Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float) Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		// Read back from the rotation matrix, each angle in 0..360.
		public Vector3 eulerAngles
		{
			get
			{
				double m12 = 2.0 * (y * z - w * x), m02 = 2.0 * (x * z + w * y), m22 = 1.0 - 2.0 * (x * x + y * y);
				double m10 = 2.0 * (x * y + w * z), m11 = 1.0 - 2.0 * (x * x + z * z);
				return new Vector3(Degrees(Math.Asin(Math.Clamp(-m12, -1.0, 1.0))), Degrees(Math.Atan2(m02, m22)), Degrees(Math.Atan2(m10, m11)));
			}
		}

		private static float Degrees(double radians)
		{
			double d = radians * 180.0 / Math.PI;
			return (float) ((d % 360.0 + 360.0) % 360.0);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public static class Mathf
	{
		public static int RoundToInt(float f)
		{
			return (int) Math.Round(f);
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		public static float Clamp01(float value)
		{
			return Math.Clamp(value, 0f, 1f);
		}

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f); } }
		/// <summary>
		/// Unity's Color.yellow is (1, 0.92, 0.016), but this stub returns pure (1, 1, 0).
		/// </summary>
		public static Color yellow { get { return new Color(1f, 1f, 0f); } }
		public static Color red { get { return new Color(1f, 0f, 0f); } }

		/// <summary>
		/// Alpha is not interpolated here, because the three-argument constructor always sets it to
		/// 1, whereas Unity's Color.Lerp blends a as well.
		/// </summary>
		public static Color Lerp(Color from, Color to, float t)
		{
			return new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t));
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public void Encapsulate(Bounds other)
		{
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			Vector3 omin = other.center - other.size * 0.5f, omax = other.center + other.size * 0.5f;
			min = new Vector3(Math.Min(min.x, omin.x), Math.Min(min.y, omin.y), Math.Min(min.z, omin.z));
			max = new Vector3(Math.Max(max.x, omax.x), Math.Max(max.y, omax.y), Math.Max(max.z, omax.z));
			center = (min + max) * 0.5f;
			size = max - min;
		}
	}
}
