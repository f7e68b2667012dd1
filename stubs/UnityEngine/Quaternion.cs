// Stand-in for the Unity engine: a rotation quaternion (Euler angles in degrees, applied Z, X, then Y).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion Euler(float x, float y, float z) {
            float hx = x * Mathf.Deg2Rad / 2, hy = y * Mathf.Deg2Rad / 2, hz = z * Mathf.Deg2Rad / 2;
            return new Quaternion(0, (float)Math.Sin(hy), 0, (float)Math.Cos(hy))
                * new Quaternion((float)Math.Sin(hx), 0, 0, (float)Math.Cos(hx))
                * new Quaternion(0, 0, (float)Math.Sin(hz), (float)Math.Cos(hz));
        }

        public Vector3 eulerAngles {
            get {
                // From the rotation matrix Ry * Rx * Rz. x comes from atan2 (exact near +-90), y from
                // the forward column (or, in gimbal lock, the right column), then z from x and y so
                // that the three always rebuild this rotation.
                double m00 = 1 - 2.0 * (y * y + z * z), m10 = 2.0 * (x * y + w * z), m20 = 2.0 * (x * z - w * y);
                double m11 = 1 - 2.0 * (x * x + z * z), cx = Math.Sqrt(m10 * m10 + m11 * m11);
                double ex = Math.Atan2(-2.0 * (y * z - w * x), cx), sx = Math.Sin(ex);
                double ey = cx > 1E-05 ? Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y)) : Math.Atan2(-m20, m00);
                double sy = Math.Sin(ey), cy = Math.Cos(ey);
                double ez = Math.Atan2(sy * sx * m00 + Math.Cos(ex) * m10 + cy * sx * m20, cy * m00 - sy * m20);
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(double rad) {
            float f = (float)((rad * 180 / Math.PI % 360 + 360) % 360);
            return f >= 360 ? 0 : f;
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
        public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
            Vector3 zv = forward.normalized, xv = Vector3.Cross(up, zv).normalized, yv = Vector3.Cross(zv, xv);
            if (xv.magnitude == 0) {
                // Up along forward (or no forward): the shortest turn from +Z onto forward.
                float n = (float)Math.Sqrt(zv.x * zv.x + zv.y * zv.y + (1 + zv.z) * (1 + zv.z));
                return n > 1E-05f ? new Quaternion(-zv.y / n, zv.x / n, 0, (1 + zv.z) / n) : new Quaternion(0, 1, 0, 0);
            }
            float m00 = xv.x, m11 = yv.y, m22 = zv.z, tr = m00 + m11 + m22, s;
            if (tr > 0) {
                s = (float)Math.Sqrt(tr + 1) * 2;
                return new Quaternion((yv.z - zv.y) / s, (zv.x - xv.z) / s, (xv.y - yv.x) / s, s / 4);
            }
            if (m00 > m11 && m00 > m22) {
                s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
                return new Quaternion(s / 4, (yv.x + xv.y) / s, (zv.x + xv.z) / s, (yv.z - zv.y) / s);
            }
            if (m11 > m22) {
                s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
                return new Quaternion((yv.x + xv.y) / s, s / 4, (zv.y + yv.z) / s, (zv.x - xv.z) / s);
            }
            s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
            return new Quaternion((zv.x + xv.z) / s, (zv.y + yv.z) / s, s / 4, (xv.y - yv.x) / s);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
            t = Mathf.Clamp01(t);
            float cos = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = 1;
            if (cos < 0) { cos = -cos; sign = -1; }
            float wa = 1 - t, wb = t;
            if (cos < 0.9995f) {
                double angle = Math.Acos(cos), sin = Math.Sin(angle);
                wa = (float)(Math.Sin(wa * angle) / sin);
                wb = (float)(Math.Sin(wb * angle) / sin);
            }
            wb *= sign;
            Quaternion q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }
}
