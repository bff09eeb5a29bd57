using Microsoft.Xna.Framework;

namespace TelvaTra
{
    public enum SampleArcBallCameraMode
    {
        /// <summary>Orbits turn about the camera's own axes, so nothing holds its roll level.</summary>
        Free,
    }

    /// <summary>
    /// A camera on a ball of radius Distance around the origin, always looking at it. It starts
    /// on the -Z side, looking along +Z.
    /// </summary>
    public class SampleArcBallCamera
    {
        // Rows: the camera's right, up and backward axes. The camera sits on its forward axis.
        private Matrix orientation = Matrix.Identity;

        public SampleArcBallCamera(SampleArcBallCameraMode mode)
        {
        }

        public float Distance { get; set; }

        public Matrix ViewMatrix
        {
            get { return Matrix.CreateLookAt(orientation.Forward * Distance, Vector3.Zero, orientation.Up); }
        }

        /// <summary>Moves the camera around the target about its up axis.</summary>
        public void OrbitRight(float angle)
        {
            orientation *= Matrix.CreateFromAxisAngle(orientation.Up, angle);
        }

        /// <summary>Moves the camera around the target about its right axis.</summary>
        public void OrbitUp(float angle)
        {
            orientation *= Matrix.CreateFromAxisAngle(orientation.Right, angle);
        }
    }
}
