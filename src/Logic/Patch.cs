/*
 * Models one square face tile positioned by a world matrix, keeping its inverse and a world-space
 * plane for picking. Intersect turns a ray into a hit distance and accepts only front-facing hits
 * inside the tile's 4 by 4 local square. Save and Load write the matrix plus a 1-based index into
 * a shared piece list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Cubism.Logic
{
    internal class Patch
    {
        private Matrix world;
        private Matrix invWorld;
        private Plane plane;
        private bool enabled;
        private Piece piece;
        private Color color;// The patch's color
        private bool alwaysUseColor;

        public Matrix World
        {
            get { return world; }
            set
            {
                world = value;
                // The inverse and the plane are both derived from world, so assigning through
                // World rather than the field keeps all three consistent.
                invWorld = Matrix.Invert(world);

                CreatePlane();
            }
        }

        private void CreatePlane()
        {
            Vector3 org = Vector3.Transform(new Vector3(0, 0, 0), world);
            Vector3 dir1 = Vector3.Transform(new Vector3(1, 0, 0), world);
            Vector3 dir2 = Vector3.Transform(new Vector3(0, 1, 0), world);
            // The plane passes through the transformed local origin and the local points (1,0,0)
            // and (0,1,0), which is the tile's local XY plane in world space.
            plane = new Plane(org, dir1, dir2);
        }

        public Patch(Matrix world)
        {
            World = world;
            // Eight flags, one per filler quad in PatchRenderer, which draws quad i only where
            // Connected[i] is true.
            connected = new bool[8];
            enabled = true;
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        bool[] connected;
        public bool[] Connected { get { return connected; } }

        public Piece Piece
        {
            get { return piece; }
            set { piece = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public bool AlwaysUseColor
        {
            get { return alwaysUseColor; }
            set { alwaysUseColor = value; }
        }

        public bool Intersect(Ray ray, out float distance)
        {
            if (!enabled)
            {
                distance = 0;
                return false;
            }

            float? dis;
            ray.Intersects(ref plane, out dis);

            if (dis != null)
            {
                // Local -Z is the facing direction. A ray whose direction has a positive dot
                // product with it comes from behind the tile and is rejected.
                Vector3 planeNormal = Vector3.TransformNormal(new Vector3(0, 0, -1), world);
                if (Vector3.Dot(planeNormal, ray.Direction) > 0)
                {
                    distance = 0;
                    return false;
                }

                // distance is set before the bounds test, so a hit outside the square still
                // reports the plane distance while returning false.
                distance = dis.Value;

                Vector3 hit = ray.Position + ray.Direction * dis.Value;
                Vector3 local = Vector3.Transform(hit, invWorld);
                // In local space the tile covers -2 to 2 on X and Y; a hit at local (2.5, 0), for
                // example, is rejected.
                return !(local.X < -2 || local.X > 2 || local.Y < -2 || local.Y > 2);
            }
            
            distance = 0;
            return false;
        }

        internal void Save(System.IO.BinaryWriter file, List<Piece> pieces)
        {
            Helpers.FileHelper.SaveMatrix(file, world);

            // Stored as index plus 1 so that 0 means no piece. A piece missing from the list gives
            // IndexOf -1, which also writes 0.
            if (piece == null)
                file.Write(0);
            else
                file.Write(pieces.IndexOf(piece) + 1);
        }

        internal Patch()
            : this(Matrix.Identity)
        {
        }

        internal void Load(System.IO.BinaryReader file, List<Piece> pieces)
        {
            World = Helpers.FileHelper.LoadMatrix(file);

            int ind = file.ReadInt32();

            // Reverses Save: 0 restores no piece and any other n picks pieces[n-1], so the list
            // must be in the same order as when saved. Only the matrix and the piece are read
            // back.
            if (ind == 0)
                piece = null;
            else
                piece = pieces[ind - 1];
        }
    }
}
