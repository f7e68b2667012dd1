// Stand-in for the Unity engine: a 4x4 matrix, m<row><column>, stored column by column.
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };

        // Element (row r, column c) sits at index r + 4 * c.
        float[] ToArray() => new[] { m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33 };
        static Matrix4x4 FromArray(float[] a) => new Matrix4x4 {
            m00 = a[0], m10 = a[1], m20 = a[2], m30 = a[3], m01 = a[4], m11 = a[5], m21 = a[6], m31 = a[7],
            m02 = a[8], m12 = a[9], m22 = a[10], m32 = a[11], m03 = a[12], m13 = a[13], m23 = a[14], m33 = a[15] };

        public Vector4 GetColumn(int c) {
            float[] a = ToArray();
            return new Vector4(a[4 * c], a[4 * c + 1], a[4 * c + 2], a[4 * c + 3]);
        }

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs) {
            float[] a = lhs.ToArray(), b = rhs.ToArray(), m = new float[16];
            for (int i = 0; i < 16; i++)
                for (int k = 0; k < 4; k++)
                    m[i] += a[i % 4 + 4 * k] * b[k + i / 4 * 4];
            return FromArray(m);
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
            Vector3 x = q * new Vector3(s.x, 0, 0), y = q * new Vector3(0, s.y, 0), z = q * new Vector3(0, 0, s.z);
            return new Matrix4x4 {
                m00 = x.x, m10 = x.y, m20 = x.z, m01 = y.x, m11 = y.y, m21 = y.z,
                m02 = z.x, m12 = z.y, m22 = z.z, m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1 };
        }

        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

        // Gauss-Jordan elimination with partial pivoting; a singular matrix gives all zeros.
        public Matrix4x4 inverse {
            get {
                float[] a = ToArray(), inv = identity.ToArray();
                for (int c = 0; c < 4; c++) {
                    int p = c;
                    for (int r = c + 1; r < 4; r++)
                        if (Math.Abs(a[r + 4 * c]) > Math.Abs(a[p + 4 * c])) p = r;
                    if (a[p + 4 * c] == 0) return new Matrix4x4();
                    for (int k = 0; k < 4; k++) {
                        (a[p + 4 * k], a[c + 4 * k]) = (a[c + 4 * k], a[p + 4 * k]);
                        (inv[p + 4 * k], inv[c + 4 * k]) = (inv[c + 4 * k], inv[p + 4 * k]);
                    }
                    for (int r = 0; r < 4; r++) {
                        float f = r == c ? 1 / a[c + 4 * c] - 1 : -a[r + 4 * c] / a[c + 4 * c];
                        if (f == 0) continue;
                        for (int k = 0; k < 4; k++) {
                            a[r + 4 * k] += f * a[c + 4 * k];
                            inv[r + 4 * k] += f * inv[c + 4 * k];
                        }
                    }
                }
                return FromArray(inv);
            }
        }

        public Vector3 MultiplyPoint(Vector3 p) {
            float w = 1 / (m30 * p.x + m31 * p.y + m32 * p.z + m33);
            return MultiplyPoint3x4(p) * w;
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m03, m13, m23);

        public Vector3 MultiplyVector(Vector3 v) => new Vector3(
            m00 * v.x + m01 * v.y + m02 * v.z,
            m10 * v.x + m11 * v.y + m12 * v.z,
            m20 * v.x + m21 * v.y + m22 * v.z);
    }
}
