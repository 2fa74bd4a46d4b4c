using Microsoft.Xna.Framework;

namespace Cubism.Cameras
{
    /// <summary>
    /// A camera that looks freely around from its position.
    /// </summary>
    class FreeLookCamera
    {
        private Vector3 position;
        private float yaw;
        private float pitch;
        private Matrix view;
        private Matrix projection;

        public FreeLookCamera(int width, int height)
        {
            // At zero yaw and pitch Vector3.Forward points along -Z, so the camera starts 25 units
            // out, facing the origin.
            position = new Vector3(0, 0, 25);
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(75), (float)width / height, 1f, 1000f);
        }

        public void Update(GameTime gameTime)
        {
            Matrix rotation = Matrix.CreateFromYawPitchRoll(yaw, pitch, 0f);
            // The view matrix is rebuilt only here.
            view = Matrix.CreateLookAt(position, position + Vector3.Transform(Vector3.Forward, rotation), Vector3.Up);
        }
    }
}
