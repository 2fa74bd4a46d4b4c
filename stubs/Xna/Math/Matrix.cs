// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Matrix (row vectors, right-handed), arithmetic handed to System.Numerics.
using System.Runtime.CompilerServices;
using Num = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public struct Matrix
    {
        // Same field order as System.Numerics.Matrix4x4, so conversion is a straight copy.
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            this = From(new Num.Matrix4x4(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44));
        }

        internal Num.Matrix4x4 N
        {
            get { return Unsafe.As<Matrix, Num.Matrix4x4>(ref this); }
        }

        internal static Matrix From(Num.Matrix4x4 m)
        {
            return Unsafe.As<Num.Matrix4x4, Matrix>(ref m);
        }

        public static Matrix Identity
        {
            get { return From(Num.Matrix4x4.Identity); }
        }

        public Vector3 Up
        {
            get { return new Vector3(this.M21, this.M22, this.M23); }
        }

        public Vector3 Forward
        {
            get { return new Vector3(-this.M31, -this.M32, -this.M33); }
        }

        public Vector3 Translation
        {
            get { return new Vector3(this.M41, this.M42, this.M43); }
            set
            {
                this.M41 = value.X;
                this.M42 = value.Y;
                this.M43 = value.Z;
            }
        }

        public static Matrix CreateScale(float scale)
        {
            return From(Num.Matrix4x4.CreateScale(scale));
        }

        public static Matrix CreateScale(float x, float y, float z)
        {
            return From(Num.Matrix4x4.CreateScale(x, y, z));
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return From(Num.Matrix4x4.CreateTranslation(position.N));
        }

        public static Matrix CreateTranslation(float x, float y, float z)
        {
            return From(Num.Matrix4x4.CreateTranslation(x, y, z));
        }

        public static Matrix CreateRotationX(float radians)
        {
            return From(Num.Matrix4x4.CreateRotationX(radians));
        }

        public static Matrix CreateRotationY(float radians)
        {
            return From(Num.Matrix4x4.CreateRotationY(radians));
        }

        public static Matrix CreateRotationZ(float radians)
        {
            return From(Num.Matrix4x4.CreateRotationZ(radians));
        }

        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            return From(Num.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll));
        }

        public static Matrix CreateFromQuaternion(Quaternion q)
        {
            return From(Num.Matrix4x4.CreateFromQuaternion(q.N));
        }

        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return From(Num.Matrix4x4.CreateFromAxisAngle(axis.N, angle));
        }

        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up)
        {
            return From(Num.Matrix4x4.CreateLookAt(position.N, target.N, up.N));
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float near, float far)
        {
            return From(Num.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, near, far));
        }

        public static Matrix Invert(Matrix m)
        {
            Num.Matrix4x4 result;
            Num.Matrix4x4.Invert(m.N, out result);
            return From(result);
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return From(a.N * b.N);
        }
    }
}
