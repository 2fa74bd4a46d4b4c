/*
 * Models a puzzle as a set of cube positions, one patch per cube face that has no neighbouring
 * cube, and one piece per patch. The expected order is to add cubes, call CreatePatches, then call
 * InitPuzzle. InitPuzzle seeds Random from the level and keeps asking the PieceType to set a
 * weighted random cell on some piece until every cell is blocked. It then meshes the pieces and
 * scatters some or all of them on a plane. Picking casts mouse rays at patches or pieces,
 * IsComplete checks that pieces cover every face without overlap, and Save and Load share one
 * fixed field order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Cubism.Helpers;
using Cubism.Rendering;
using System.IO;

namespace Cubism.Logic
{
    internal class Puzzle
    {
        /// <summary>
        /// CreatePatches rebuilds the patches, and InitPuzzle creates one piece per patch; a
        /// scattered piece has its Patch set to null.
        /// </summary>
        private List<Patch> patches;
        private List<Piece> pieces;

        private string texture;

        /// <summary>
        /// Keyed by exact position, so AddPosition throws on a duplicate, and CreatePatch and
        /// SetPatchConnection find neighbours only when a looked-up position matches a stored key
        /// exactly.
        /// </summary>
        private Dictionary<Vector3, PuzzleCube> cubes;
        private int level;
        /// <summary>
        /// The generator settings passed to InitPuzzle, also written by Save and read back by Load.
        /// </summary>
        private PieceType parameters;

        /// <summary>
        /// Set by PlacePieces from the piece count and applied to loose pieces through
        /// GetWorldOnPlane.
        /// </summary>
        private float scale;

        /// <summary>
        /// Axis-aligned bounds of all cubes, filled by CalcBoundingBox during CreatePatches and
        /// zero before that.
        /// </summary>
        private Vector3 min;
        private Vector3 max;

        private string title;
        private string info;
        private string shapeInfo;

        private GameType gameType;
        private int freeFormSeed;

        private bool showTexture;

        public List<Patch> Patches
        {
            get { return patches; }
        }

        public List<Piece> Pieces
        {
            get { return pieces; }
        }

        public string Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        /// <summary>
        /// Dictionary.Add throws on an existing key, so each position can be added only once;
        /// patches do not change until CreatePatches runs again.
        /// </summary>
        protected void AddPosition(Vector3 position)
        {       
            cubes.Add(position, new PuzzleCube(position));
        }

        /// <summary>
        /// Recalculates the bounds first and clears the list, so a second call rebuilds the patches
        /// rather than appending to them; existing pieces are not touched and keep the patches they
        /// already reference.
        /// </summary>
        public void CreatePatches()
        {
            CalcBoundingBox();

            patches.Clear();

            foreach (PuzzleCube cube in cubes.Values)
            {
                CreatePatchesFromCube(cube);
            }
        }

        /// <summary>
        /// Creates one piece per patch, in patch order; because the Random is shared, the colours
        /// follow the level seed.
        /// </summary>
        private void CreatePieces(Random rnd)
        {
            pieces.Clear();

            foreach (Patch patch in patches)
            {
                CreatePieceFromPatch(patch, rnd);
            }
        }

        private void CreatePieceFromPatch(Patch patch, Random rnd)
        {
            // The piece and its patch get the same colour, and the piece starts on its own patch:
            // OriginalPatch records that patch and World copies the patch's matrix.
            Color color = ColorHelper.RandomColor(rnd, 0.5);

            Piece piece = new Piece(color);
            piece.Patch = patch;
            piece.OriginalPatch = patch;

            piece.World = patch.World;
            patch.Color = color;

            pieces.Add(piece);
        }

        public int Level
        {
            get { return level; }
        }

        public PieceType PieceType
        {
            get { return parameters; }
            set { parameters = value; }
        }

        /// <summary>
        /// Generation is repeatable for a given level and cube set because all randomness comes
        /// from one Random seeded with the level; Load relies on this to recreate the pieces before
        /// reading their saved state. percentComplete is the share of pieces left on their patches.
        /// In free-form mode, generation is skipped and the puzzle ends with no pieces.
        /// </summary>
        public void InitPuzzle(PieceType parameters, int level, float percentComplete, bool freeform)
        {
            this.level = level;
            this.parameters = parameters;

            Random rnd = new Random(this.level);

            // Drawn before any piece colour, so the stored free-form seed is also fixed by the
            // level.
            this.FreeFormSeed = rnd.Next();

            CreatePieces(rnd);

            if (!freeform)
            {

                // Begin and End bracket the whole generation loop, and every AddPosition call on
                // the piece type happens between them.
                parameters.Begin();

                do
                {
                    // Completion is checked only after each block of 50 rounds, so rounds keep
                    // running until the current block ends even after every cell is blocked.
                    for (int iteration = 0; iteration < 50; iteration++)
                    {

                        // Find the total score of all pieces.
                        float totalPropability = 0f;
                        float propability;

                        foreach (Piece piece in pieces)
                        {
                            // An index of -1 means the piece offers no cell this round. Its range
                            // becomes -1 to -1, which can never contain the random number because
                            // that number is non-negative.
                            piece.PlaceCellIndex = parameters.GetIndex(piece, rnd, out propability);
                            if (piece.PlaceCellIndex == -1)
                            {
                                piece.PropStart = -1f;
                                piece.PropEnd = -1f;
                            }
                            else
                            {
                                // Pieces with a cell get consecutive cumulative ranges. Weights 2
                                // and 3 give the ranges 0 to 2 and 2 to 5, and a draw of 0.6 × 5 =
                                // 3 selects the second piece. The ends are inclusive, so a draw of
                                // exactly 2 goes to the earlier piece.
                                piece.PropStart = totalPropability;
                                totalPropability += propability;
                                piece.PropEnd = totalPropability;
                            }
                        }

                        // Pick a random piece based on prop.
                        float rndNumber = (float)rnd.NextDouble() * totalPropability;

                        // If every piece returned -1, the total is 0, no range matches, and the
                        // round changes nothing.
                        Piece selectedPiece = null;

                        foreach (Piece piece in pieces)
                        {
                            if (rndNumber >= piece.PropStart && rndNumber <= piece.PropEnd)
                            {
                                selectedPiece = piece;
                                break;
                            }
                        }


                        if (selectedPiece != null)
                        {
                            // The chosen cell is switched on in the piece, and its global position
                            // is reported to the piece type.
                            selectedPiece.SetGrid(selectedPiece.PlaceCellIndex, true);
                            parameters.AddPosition(
                                selectedPiece.GetCellGlobalPosition(selectedPiece.PlaceCellIndex));
                        }

                    }
                } while (!IsPuzzleComplete(parameters));

                // Reached only after IsPuzzleComplete reports every cell of every piece as
                // blocked.
                parameters.End();

                // Meshes are built only after the cell grids are final, at the origin with the
                // identity matrix; placement is applied later through World.
                Matrix world = Matrix.Identity;
                foreach (Piece piece in pieces)
                {
                    piece.CreateMesh(new Vector3(0, 0, 0), ref world);
                }

                #region Place pieces

                // List that contains the pieces to place.
                List<Piece> piecesToPlace;

                // The first pieces in the list are scattered and the rest stay on their patches.
                // With 20 pieces at 0.25, (int)(20 × 0.75) = 15, so pieces 0 to 14 are scattered
                // and 15 to 19 stay placed.
                if (percentComplete <= 0.0001f)
                {
                    piecesToPlace = pieces;
                }
                else
                {
                    piecesToPlace = new List<Piece>();

                    int count = (int)(pieces.Count * (1f - percentComplete));

                    for (int i = 0; i < count; i++)
                    {
                        piecesToPlace.Add(pieces[i]);
                    }
                }

                // The corners in the viewer.
                // of the frustrum
                Vector2 max = new Vector2(-31.72379f, -16.16437f);
                Vector2 min = new Vector2(31.72379f, 16.16437f);

                // Get it from the renderer.
                min = new Vector2(PuzzleRenderer.MinPosition.X, PuzzleRenderer.MinPosition.Y);
                max = new Vector2(PuzzleRenderer.MaxPosition.X, PuzzleRenderer.MaxPosition.Y);

                // The scatter area comes from the renderer's static corners. The value 12 becomes
                // PlacePieces' rad, the circle around the centre that pieces are pushed out of.
                this.PlacePieces(piecesToPlace, max, min, 12, rnd);


                // Create random rotation for all pieces.
                foreach (Piece piece in piecesToPlace)
                {
                    // Each piece gets a random quarter turn from 0 to 3. Clearing Patch is what
                    // marks the piece as loose for UpdatePieceWorld, PickPiece and
                    // GetIntersectionPoints.
                    piece.Rotation = rnd.Next(4); 
                    piece.ResetDisplayAngle();
                    piece.Patch = null;

                    piece.World = GetWorldOnPlane(new Vector3(piece.Position.X, piece.Position.Y, 0), piece.Rotation);
                }

                #endregion
            }
            else
            {
                // Remove all pieces from patches.
                foreach (Piece piece in pieces)
                {
                    // In free-form mode, each patch's reference to its piece is cleared before the
                    // list is emptied, so the puzzle starts with no pieces until
                    // SetNewFreeFormPieces adds some.
                    piece.Patch.Piece = null;
                    piece.Patch = null;
                }
                pieces.Clear();
            }
        }

        /// <summary>
        /// A loose piece is placed on the plane through GetWorldOnPlane. A placed piece combines
        /// its own quaternion with only the translation of its patch's world matrix, so its
        /// orientation comes entirely from Quaternion.
        /// </summary>
        private void UpdatePieceWorld(Piece piece)
        {
            if (piece.Patch == null)
            {
                piece.World = GetWorldOnPlane(new Vector3(piece.Position.X, piece.Position.Y, 0), piece.Rotation);
            }
            else
            {
                piece.World = Matrix.CreateFromQuaternion(piece.Quaternion) * 
                    Matrix.CreateTranslation(piece.Patch.World.Translation);
            }

            piece.ResetDisplayAngle();
        }

        /// <summary>
        /// Unprojecting the mouse at depth 0 and depth 1 gives points on the near and far planes.
        /// The ray between them is tested against every patch, and the nearest hit wins; if nothing
        /// is hit, the method returns null.
        /// </summary>
        public Patch PickPatch(Vector2 mousePosition, Viewport viewport, Matrix view, Matrix projection)
        {
            Matrix world = Matrix.Identity;

            // Get Mouse Ray 
            Vector3 nearMouse = viewport.Unproject(new Vector3(mousePosition, 0), projection, view, world);
            Vector3 farMouse = viewport.Unproject(new Vector3(mousePosition, 1), projection, view, world);
            Ray mouseRay = new Ray(nearMouse, farMouse - nearMouse);

            List<PickedObject<Patch>> pickedObjs = new List<PickedObject<Patch>>();
            float dist;
            foreach (Patch patch in patches)
            {
                if (patch.Intersect(mouseRay, out dist))
                {
                    pickedObjs.Add(new PickedObject<Patch>(patch, dist));
                }
            }

            if (pickedObjs.Count > 0)
            {
                pickedObjs.Sort(PickedObject<Patch>.Sort);

                return pickedObjs[0].Item;
            }
            return null;
        }

        /// <summary>
        /// Picks a piece from available pieces at the specified mouse position.
        /// </summary>
        /// <param name="mousePosition">The mouse position in screen space.</param>
        /// <param name="viewport">The viewport.</param>
        /// <param name="staticView">The static view.</param>
        /// <param name="view">The view.</param>
        /// <param name="projection">The projection.</param>
        /// <returns></returns>
        public Piece PickPiece(Vector2 mousePosition, Viewport viewport,
            Matrix staticView, Matrix view, Matrix projection)
        {
            // Loose pieces are hit-tested with a ray built from staticView, and placed pieces with
            // a second ray built from view.
            Matrix world = Matrix.Identity;
            Vector3 nearMouse = viewport.Unproject(new Vector3(mousePosition, 0), projection, staticView, world);
            Vector3 farMouse = viewport.Unproject(new Vector3(mousePosition, 1), projection, staticView, world);
            Ray mouseRay = new Ray(nearMouse, farMouse - nearMouse);

            List<PickedObject<Piece>> pickedObjs = new List<PickedObject<Piece>>();
            float dist;
            foreach (Piece Piece in pieces)
            {
                if (Piece.Patch == null && Piece.Intersect(mouseRay, out dist))
                {
                    // Subtracting 100000 makes every loose hit sort ahead of every placed hit: a
                    // loose piece at distance 50 becomes -99950, which comes before a placed piece
                    // at distance 3.
                    pickedObjs.Add(new PickedObject<Piece>(Piece, dist - 100000));
                }
            }

            // Get Mouse Ray 
            nearMouse = viewport.Unproject(new Vector3(mousePosition, 0), projection, view, world);
            farMouse = viewport.Unproject(new Vector3(mousePosition, 1), projection, view, world);
            mouseRay = new Ray(nearMouse, farMouse - nearMouse);

            float dist2;
            foreach (Piece Piece in pieces)
            {
                if (Piece.Patch != null && Piece.Intersect(mouseRay, out dist2))
                {
                    pickedObjs.Add(new PickedObject<Piece>(Piece, dist2));
                }
            }

            if (pickedObjs.Count > 0)
            {
                pickedObjs.Sort(PickedObject<Piece>.Sort);

                return pickedObjs[0].Item;
            }
            return null;
        }


        public float Scale
        {
            get { return scale; }
            set { this.scale = value; }
        }


        /// <summary>
        /// Applies scale first, then a turn of rotation × 90° about Z, then the translation; for
        /// example, rotation 3 turns the piece 270° before moving it to pos.
        /// </summary>
        public Matrix GetWorldOnPlane(Vector3 pos, int rotation)
        {
            return Matrix.CreateScale(this.scale) *
                Matrix.CreateRotationZ(MathHelper.PiOver2 * rotation) *
                Matrix.CreateTranslation(pos);
        }

        /// <summary>
        /// Passes the frame time to each piece in list order.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            foreach (Piece Piece in pieces)
            {
                Piece.Update(gameTime);
            }
        }

        /// <summary>
        /// Scatters pieces near the centre of the rectangle, then relaxes overlaps. Spacing shrinks
        /// with the count: more than 54 pieces gives scale 0.7, 41 to 54 gives 0.85, and anything
        /// else gives 1. blockRad = 5.5 × scale is the minimum distance between two pieces, for
        /// example 3.85 at scale 0.7. The scale is kept in the field, so GetWorldOnPlane uses it
        /// afterwards.
        /// </summary>
        public void PlacePieces(List<Piece> pieces, Vector2 min, Vector2 max, float rad, Random rnd)
        {
            // Set scale.
            scale = 1f;
            if (pieces.Count > 54)
            {
                scale = .7f;
            }
            else if (pieces.Count > 40)
            {
                scale = .85f;
            }

            Vector2 center = (min + max) * 0.5f;


            float blockRad = 5.5f * scale;

            float blockRad2 = blockRad * blockRad;
            float pieceRad2 = rad * rad;

            float border = 0;


            // Place pieces on random positions in a circle located in the center.
            foreach (Piece piece in pieces)
            {
                // Rejection sampling: a point drawn uniformly in the rectangle is redrawn until it
                // lies within rad of the centre.
                do
                {
                    float x = (float)rnd.NextDouble();
                    float y = (float)rnd.NextDouble();

                    Vector2 pos = new Vector2(min.X + (max.X - min.X) * x, min.Y + (max.Y - min.Y) * y);

                    piece.Position = pos;

                } while ((piece.Position - center).LengthSquared() > pieceRad2);
            }


            // Check collision.
            int iteration = 0;

            bool intersection = false;

            do
            {
                intersection = false;

                // Check for pieces bumping into each other.
                for (int i = 0; i < pieces.Count; i++)
                {
                    // Each pair closer than blockRad is pushed apart along the line joining them.
                    // Each piece moves a quarter of blockRad, so one pass widens the gap by half
                    // of blockRad.
                    for (int j = i + 1; j < pieces.Count; j++)
                    {
                        Piece piece0 = pieces[i];
                        Piece piece1 = pieces[j];

                        Vector2 delta = piece0.Position - piece1.Position;

                        float len2 = delta.LengthSquared();

                        if (len2 < blockRad2)
                        {
                            // The squared length is floored at 0.001 so the square root and the
                            // division never receive zero.
                            if (len2 < 0.001f)
                            {
                                len2 = 0.001f;
                            }

                            float len = (float)Math.Sqrt(len2);

                            delta /= len;

                            piece0.Position += delta * blockRad * 0.25f;
                            piece1.Position -= delta * blockRad * 0.25f;

                            intersection = true;
                        }
                    }
                }

                // Correct positions.
                foreach (Piece piece in pieces)
                {
                    // A piece inside rad of the centre is moved out to rad + blockRad along its
                    // current direction, which spreads the initial cluster into a ring around the
                    // middle.
                    Vector2 delta = piece.Position - center;
                    float len = delta.Length();
                    if (len < rad)
                    {
                        piece.Position = center + (delta / len) * (rad + blockRad);
                    }

                    // Each coordinate is then clamped to the rectangle; border is 0, so the limits
                    // are the rectangle's own edges.
                    if (piece.Position.X < min.X + border)
                    {
                        piece.Position = new Vector2(min.X + border, piece.Position.Y);
                    }
                    else if (piece.Position.X > max.X - border)
                    {
                        piece.Position = new Vector2(max.X - border, piece.Position.Y);
                    }

                    if (piece.Position.Y < min.Y + border)
                    {
                        piece.Position = new Vector2(piece.Position.X, min.Y + border);
                    }
                    else if (piece.Position.Y > max.Y - border)
                    {
                        piece.Position = new Vector2(piece.Position.X, max.Y - border);
                    }
                }

                // Passes stop when one finds no overlapping pair. Because the check runs after the
                // increment, there are at most 1001 passes.
                iteration++;

            } while (iteration <= 1000 && intersection != false);
        }

        /// <summary>
        /// Returns false at the first cell the piece type does not report as blocked; with no
        /// pieces, it returns true.
        /// </summary>
        public bool IsPuzzleComplete(PieceType p)
        {
            foreach (Piece piece in pieces)
            {
                for (int i = 0; i < 16; i++)
                {
                    if (!p.IsBlocked(piece, i))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #region Patches

        /// <summary>
        /// Each face is rotated to point outward and moved 2 units from the cube's centre, half of
        /// the 4-unit spacing. The second argument is the neighbouring cube position 4 units away
        /// in that direction.
        /// </summary>
        private void CreatePatchesFromCube(PuzzleCube cube)
        {
            // Front
            CreatePatch(
                Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(180), 0f, 0f) *
                Matrix.CreateTranslation(cube.Position + (new Vector3(0f, 0f, 2))),
                cube.Position + new Vector3(0, 0, 4));

            // Back
            CreatePatch(Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(0), 0f, 0f) *
                Matrix.CreateTranslation(cube.Position + (new Vector3(0f, 0f, -2))),
                cube.Position + new Vector3(0, 0, -4));

            // Left
            CreatePatch(Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(-90), 0f, 0f) *
                Matrix.CreateTranslation(cube.Position + (new Vector3(2f, 0f, 0))),
                cube.Position + new Vector3(4, 0, 0));

            // Right
            CreatePatch(Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(90), 0f, 0f) *
                Matrix.CreateTranslation(cube.Position + (new Vector3(-2f, 0f, 0))),
                cube.Position + new Vector3(-4, 0, 0));

            // Up
            CreatePatch(Matrix.CreateFromYawPitchRoll(0f, MathHelper.ToRadians(90), 0f) *
                Matrix.CreateTranslation(cube.Position + (new Vector3(0f, 2f, 0))),
                cube.Position + new Vector3(0, 4, 0));

            // Down
            CreatePatch(Matrix.CreateFromYawPitchRoll(0f, MathHelper.ToRadians(-90), 0f) *
                Matrix.CreateTranslation(cube.Position + (new Vector3(0f, -2f, 0))),
                cube.Position + new Vector3(0, -4, 0));
        }

        /// <summary>
        /// A face whose neighbour position holds a cube gets no patch, so only outer faces become
        /// patches. For each of eight directions around the face, the connection flag records
        /// whether a cube exists at that offset after it is transformed by the patch world.
        /// </summary>
        private void CreatePatch(Matrix world, Vector3 position)
        {
            if (!cubes.ContainsKey(position))
            {
                Patch patch = new Patch(world);

                // Up
                SetPatchConnection(0, patch, new Vector3(0, +4, +2));

                // Up Right
                SetPatchConnection(1, patch, new Vector3(+4, +4, +2));

                // Right
                SetPatchConnection(2, patch, new Vector3(+4, 0, +2));

                // Down Right
                SetPatchConnection(3, patch, new Vector3(+4, -4, +2));

                // Down
                SetPatchConnection(4, patch, new Vector3(0, -4, +2));

                // Down Left
                SetPatchConnection(5, patch, new Vector3(-4, -4, +2));

                // Left
                SetPatchConnection(6, patch, new Vector3(-4, 0, +2));

                // Up Left
                SetPatchConnection(7, patch, new Vector3(-4, +4, +2));

                // A diagonal connection survives only when both adjacent sides are connected; for
                // example, up-right (1) needs both up (0) and right (2).
                if (patch.Connected[1])
                {
                    if (!patch.Connected[0] || !patch.Connected[2])
                    {
                        patch.Connected[1] = false;
                    }
                }

                if (patch.Connected[3])
                {
                    if (!patch.Connected[2] || !patch.Connected[4])
                    {
                        patch.Connected[3] = false;
                    }
                }

                if (patch.Connected[5])
                {
                    if (!patch.Connected[4] || !patch.Connected[6])
                    {
                        patch.Connected[5] = false;
                    }
                }

                if (patch.Connected[7])
                {
                    if (!patch.Connected[6] || !patch.Connected[0])
                    {
                        patch.Connected[7] = false;
                    }
                }

                patches.Add(patch);
            }
        }

        private void SetPatchConnection(int connectionIndex, Patch patch, Vector3 position)
        {
            // Rotation matrices leave small float errors, so the position is rounded to whole
            // numbers before the exact-key lookup: 3.9999998 becomes 4 and matches the cube key.
            position = Vector3.Transform(position, patch.World);
            position.X = (float)Math.Round(position.X);
            position.Y = (float)Math.Round(position.Y);
            position.Z = (float)Math.Round(position.Z);
            patch.Connected[connectionIndex] = cubes.ContainsKey(position);
        }

        #endregion

        /// <summary>
        /// Starts with empty lists and an empty cube set. The text fields stay null until assigned,
        /// and Save turns them into empty strings.
        /// </summary>
        public Puzzle()
        {
            patches = new List<Patch>();
            pieces = new List<Piece>();
            cubes = new Dictionary<Vector3, PuzzleCube>();
        }

        /// <summary>
        /// Collects into points the grid points of every piece that sits on a patch and is not
        /// active, then compares every pair. Points count as equal within 0.01 on each axis. A
        /// point shared by three pieces is added three times, once per pair. IsComplete reuses the
        /// collected points through the out parameter.
        /// </summary>
        public List<Vector3> GetIntersectionPoints(out List<Vector3> points)
        {
            // Create grid points for all pieces
            points = new List<Vector3>();

            foreach (Piece piece in pieces)
            {
                if (piece.Patch != null && !piece.IsActive)
                {
                    piece.AddGridPoints(points);
                }
            }


            List<Vector3> intersect = new List<Vector3>();

            // Find intersection points.
            for (int i = 0; i < points.Count; i++)
            {
                for (int j = i + 1; j < points.Count; j++)
                {
                    if (this.PointsSamePosition(points[i], points[j], 0.01f))
                    {
                        intersect.Add(points[i]);
                    }
                }
            }

            return intersect;
        }

        private bool PointsSamePosition(Vector3 a, Vector3 b, float threshold)
        {
            // A per-axis box test rather than a distance check: points that differ by 0.009 on
            // every axis still match.
            return Math.Abs(a.X - b.X) < threshold && Math.Abs(a.Y - b.Y) < threshold && Math.Abs(a.Z - b.Z) < threshold;
        }

        /// <summary>
        /// Determines whether puzzle is complete.
        /// </summary>
        /// <returns>True if the puzzle is complete.</returns>
        public bool IsComplete()
        {
            // Make sure all patches has a piece.
            foreach (Patch patch in patches)
            {
                // Any empty patch ends the check at once, before the point comparisons run.
                if (patch.Piece == null)
                {
                    return false;
                }
            }

            // Create grid points for all pieces
            List<Vector3> points;

            List<Vector3> intersect = this.GetIntersectionPoints(out points);

            // If there is any intersection the puzzle is not solved.
            if (intersect.Count > 0)
            {
                return false;
            }


            // Check if all grid points in patches are covered by pieces.
            List<Vector3> blockPoints = new List<Vector3>();
            foreach (Patch patch in patches)
            {
                for (int p = 0; p < 16; p++)
                {
                    // Each patch contributes its 16 cell positions in world space. Every one must
                    // match a point from a placed, inactive piece, so an active piece sitting on a
                    // patch leaves those cells uncovered.
                    blockPoints.Add(Piece.GetCellGlobalPosition(p, patch.World));
                }
            }

            // A linear search through all points for each required position, so the cost grows
            // with patches × points.
            for (int i = 0; i < blockPoints.Count; i++)
            {
                bool covered = false;
                for (int j = 0; j < points.Count; j++)
                {
                    if (PointsSamePosition(blockPoints[i], points[j], .01f))
                    {
                        covered = true;
                        break;
                    }
                }

                if (!covered)
                {
                    return false;
                }
            }

            return true;
        }

        public Vector3 Min
        {
            get { return min; }
        }

        public Vector3 Max
        {
            get { return max; }
        }

        /// <summary>
        /// The midpoint of the bounds from the last CalcBoundingBox call.
        /// </summary>
        public Vector3 Center
        {
            get { return (min + max) * 0.5f; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Info
        {
            get { return info; }
            set { info = value; }
        }

        public string ShapeInfo
        {
            get { return shapeInfo; }
            set { shapeInfo = value; }
        }

        public override string ToString()
        {
            return title;
        }





        /// <summary>
        /// Keeps the pieces already on patches and drops every loose one. It then regenerates the
        /// given puzzle with this puzzle's piece type, using seed as its level. Because
        /// percentComplete is 0, every generated piece was scattered with Patch set to null, so
        /// every piece appended here is loose.
        /// </summary>
        public void SetNewFreeFormPieces(Puzzle puzzle, int seed)
        {
            List<Piece> remove = new List<Piece>();
            
            foreach (Piece piece in this.pieces)
            {
                if(piece.Patch == null)
                {
                    remove.Add(piece);
                }
            }

            foreach(Piece piece in remove)
            {
                this.pieces.Remove(piece);
            }

            puzzle.InitPuzzle(this.parameters, seed, 0, false);

            foreach (Piece piece in puzzle.pieces)
            {
                pieces.Add(piece);
            }
        }

        /// <summary>
        /// Each cube adds a box of ±2.5 around its position. With no cubes, min stays at
        /// float.MaxValue and max at float.MinValue.
        /// </summary>
        private void CalcBoundingBox()
        {
            min = new Vector3(float.MaxValue);
            max = new Vector3(float.MinValue);

            Vector3 half = new Vector3(2.5f, 2.5f, 2.5f);

            foreach (PuzzleCube cube in cubes.Values)
            {
                Vector3 cubeMin = cube.Position - half;
                Vector3 cubeMax = cube.Position + half;

                if (cubeMin.X < min.X)
                {
                    min.X = cubeMin.X;
                }
                if (cubeMin.Y < min.Y)
                {
                    min.Y = cubeMin.Y;
                }
                if (cubeMin.Z < min.Z)
                {
                    min.Z = cubeMin.Z;
                }
                if (cubeMax.X > max.X)
                {
                    max.X = cubeMax.X;
                }
                if (cubeMax.Y > max.Y)
                {
                    max.Y = cubeMax.Y;
                }
                if (cubeMax.Z > max.Z)
                {
                    max.Z = cubeMax.Z;
                }
            }
        }

        public GameType GameType
        {
            get { return gameType; }
            set { gameType = value; }
        }

        public int FreeFormSeed
        {
            get { return freeFormSeed; }
            set { freeFormSeed = value; }
        }

        public bool ShowTexture
        {
            get { return showTexture; }
            set { showTexture = value; }
        }

        #region Load & save

        /// <summary>
        /// Holds one cube position; Save and Load write and read it through FileHelper.
        /// </summary>
        private class PuzzleCube
        {
            private Vector3 position;
            public Vector3 Position
            {
                get { return position; }
                set { position = value; }
            }

            public PuzzleCube(Vector3 position)
            {
                this.position = position;
            }

            public void Save(BinaryWriter file)
            {
                FileHelper.SaveVector3(file, position);
            }
            public static PuzzleCube Load(BinaryReader file)
            {
                return new PuzzleCube(FileHelper.LoadVector3(file));
            }
        }

        /// <summary>
        /// BinaryWriter.Write(string) rejects null, so missing texts are replaced by empty strings,
        /// which also changes this object's fields. The write order here must match the read order
        /// in Load, field for field.
        /// </summary>
        internal void Save(BinaryWriter file)
        {
            if (info == null)
            {
                info = "";
            }
            if (title == null)
            {
                title = "";
            }
            if (texture == null)
            {
                texture = "";
            }

            file.Write(title);
            file.Write(info);
            file.Write((int)gameType);
            file.Write(freeFormSeed);
            file.Write(texture);
            file.Write(level);
            file.Write(pitch);
            file.Write(yaw);
            file.Write(distance);
            file.Write(showTexture);

            this.parameters.Save(file);

            // Save cubes.
            file.Write(cubes.Count);
            foreach (PuzzleCube cube in cubes.Values)
            {
                cube.Save(file);
            }

            // Save pieces.
            file.Write(pieces.Count);
            foreach (Piece piece in pieces)
            {
                // Each piece is saved against the patch list, together with a flag that is true
                // when the puzzle is free-form.
                piece.Save(file, patches, gameType == GameType.FreeForm);
            }
        }

        private float pitch;
        public float Pitch
        {
            get { return pitch; }
            set { pitch = value; }
        }

        private float yaw;
        public float Yaw
        {
            get { return yaw; }
            set { yaw = value; }
        }

        private float distance;
        public float Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        /// <summary>
        /// A null reader returns null. After the header and the piece type are read, the cubes are
        /// re-added and the patches rebuilt, so patch order comes from the rebuilt cube set.
        /// </summary>
        internal static Puzzle Load(BinaryReader file)
        {
            Puzzle puzzle = new Puzzle();

            if (file == null)
            {
                return null;
            }

            puzzle.title = file.ReadString();
            puzzle.info = file.ReadString();
            puzzle.gameType = (GameType)file.ReadInt32();
            puzzle.freeFormSeed = file.ReadInt32();
            puzzle.texture = file.ReadString();
            puzzle.level = file.ReadInt32();
            puzzle.pitch = file.ReadSingle();
            puzzle.yaw = file.ReadSingle();
            puzzle.distance = file.ReadSingle();
            puzzle.showTexture = file.ReadBoolean();

            puzzle.parameters = PieceType.Load(file);

            // Load cubes.
            int count = file.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PuzzleCube cube = PuzzleCube.Load(file);
                puzzle.AddPosition(cube.Position);
            }

            puzzle.CreatePatches();

            // Load pieces.
            int pieceCount = file.ReadInt32();

            if (puzzle.gameType != GameType.FreeForm)
            {
                // Outside free-form mode, InitPuzzle regenerates the pieces from the saved level.
                // Each saved record is then read onto the next regenerated piece in list order, so
                // pieceCount is not used here and the regenerated list must line up with what Save
                // wrote.
                puzzle.InitPuzzle(puzzle.parameters, puzzle.level, 0f, false);

                foreach (Piece piece in puzzle.pieces)
                {
                    piece.Load(file, puzzle.patches, false);
                    puzzle.UpdatePieceWorld(piece);
                }
            }
            else
            {
                // Free-form pieces are created fresh, one for each of the pieceCount saved
                // records.
                for (int i = 0; i < pieceCount; i++)
                {
                    Piece piece = new Piece();
                    piece.Load(file, puzzle.patches, true);
                    puzzle.UpdatePieceWorld(piece);

                    puzzle.pieces.Add(piece);
                }
            }

            return puzzle;
        }

        #endregion



        /// <summary>
        /// Pairs a hit item with its ray distance so hits can be sorted.
        /// </summary>
        private class PickedObject<T>
        {
            public T Item;
            public float Distance;

            public PickedObject(T item, float distance)
            {
                this.Item = item;
                this.Distance = distance;
            }

            /// <summary>
            /// An ascending comparison, so after List.Sort the nearest hit is at index 0.
            /// </summary>
            public static int Sort(PickedObject<T> a, PickedObject<T> b)
            {
                if (a.Distance < b.Distance)
                {
                    return -1;
                }

                if (a.Distance > b.Distance)
                {
                    return 1;
                }

                return 0;
            }
        }
    }
}
