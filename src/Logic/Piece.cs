/*
 * Models one puzzle piece: a flat tile framed by a ring of 16 border cells, each blocked or open.
 * Indices wrap modulo 16, and each run of four is one side rotated a further 90 degrees. The piece
 * holds its world placement, a quarter-turn rotation that the display eases towards each Update,
 * and a lift offset while active. It also keeps an optional two-way link to a Patch. The grid
 * feeds mesh building, piece-to-piece overlap tests on world cell positions, and grid-run lengths.
 * A bounding box rebuilt from World supports ray picking. Save and Load write and read the same
 * field order, with the grid only in full mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Cubism.Rendering;
using Cubism.Helpers;
using System.IO;

namespace Cubism.Logic
{
  internal class Piece
  {
    /// <summary>
    /// Shared by all pieces and the static position helpers; GetCoord maps a cell index to its
    /// local 2D position.
    /// </summary>
    static PieceHelper helper = new PieceHelper();
    Matrix world;
    /// <summary>
    /// Setting World always rebuilds the bounding box used for ray picking.
    /// </summary>
    public Matrix World
    {
      get { return world; }
      set 
      {
        world = value;
        CreateBoundingBox();
      }
    }

    /// <summary>
    /// Divides out the world that was baked in when CreateMesh ran and applies the current display
    /// transform.
    /// </summary>
    public Matrix NormalWorld
    {
      get { return Matrix.Invert(meshWorld) * DisplayWorld; }
    }

    Matrix meshWorld;

    Vector3 worldPosition;
    public Vector3 WorldPosition
    {
      get { return worldPosition; }
      set { worldPosition = value; }
    }

    private void CreateBoundingBox()
    {
      // Only two opposite corners are transformed. A rotation can swap their components, so Min
      // and Max restore the order. Example: a 180 degree Z rotation turns (-2.5,-2.5,-0.5) into
      // (2.5,2.5,-0.5).
      Vector3 min = Vector3.Transform(new Vector3(-2.5f, -2.5f, -0.5f), world);
      Vector3 max = Vector3.Transform(new Vector3(2.5f, 2.5f, 0.5f), world);
      boundingBox = new BoundingBox(Vector3.Min(min, max), Vector3.Max(min, max));
    }

    BoundingBox boundingBox;
    /// <summary>
    /// Sixteen cells, where true means blocked.
    /// </summary>
    bool[] grid;
    Color color;
    public Color Color
    {
      get { return color; }
      set 
      {
        color = value;
        UpdateColor();
      }
    }
    Patch originalPatch;
    public Patch OriginalPatch
    {
      get { return originalPatch; }
      set { originalPatch = value; }
    }

    /// <summary>
    /// The colour goes to the field because no mesh exists yet. World goes through the property so
    /// the bounding box is built.
    /// </summary>
    public Piece(Color color)
    {
      this.color = color;

      World = Matrix.Identity;

      grid = new bool[16];

      enabled = true;
    }

    int patchIndex;
    public int PatchIndex
    {
      get { return patchIndex; }
      set { patchIndex = value; }
    }

    /// <summary>
    /// Each cell is blocked with probability one half, independently.
    /// </summary>
    public void Randomize(Random rnd)
    {
      for(int i=0; i<grid.Length; ++i)
      {
        grid[i] = rnd.NextDouble() < 0.5;
      }
    }

    /// <summary>
    /// Wraps any index into 0 to 15, so -1 reads cell 15 and 17 reads cell 1. Runs can therefore
    /// cross from the last side back to the first.
    /// </summary>
    public bool GridBlocked(int cellIndex)
    {
      while (cellIndex < 0)
        cellIndex += 16;

      cellIndex %= 16;
      return grid[cellIndex];
    }

    public void SetGrid(int cellIndex, bool blocked)
    {
      while (cellIndex < 0)
        cellIndex += 16;

      cellIndex %= 16;
      grid[cellIndex] = blocked;
    }


    public void AddGridPoints(List<Vector3> points)
    {
      for (int i = 0; i < grid.Length; ++i)
      {
        if (grid[i])
        {
          Vector3 pos = GetCellGlobalPosition(i);
          points.Add(pos);
        }
      }
    }

    /// <summary>
    /// Counts blocked neighbours adjacent to cellIndex: up to 8 after it, then up to 7 before it,
    /// excluding the cell itself, so 15 is the maximum. Example: with 3, 4 and 5 blocked and 2 and
    /// 6 open, index 4 gives 1 forward plus 1 backward, which is 2.
    /// </summary>
    public int GetCellLength(int cellIndex)
    {
      int length = 0;
      for (int i = 1; i <= 8; ++i)
      {
        if (!GridBlocked(cellIndex + i))
          break;
        ++length;
      }
      for (int i = 1; i <= 7; ++i)
      {
        if (!GridBlocked(cellIndex - i))
          break;
        ++length;
      }
      return length;
    }

    int placeCellIndex;
    public int PlaceCellIndex
    {
      get { return placeCellIndex; }
      set { placeCellIndex = value; }
    }

    private float propStart, propEnd;
    public float PropStart
    {
      get { return propStart; }
      set { propStart = value; }
    }

    public float PropEnd
    {
      get { return propEnd; }
      set { propEnd = value; }
    }

    /// <summary>
    /// Uses the piece's current world, so the result moves with the piece.
    /// </summary>
    public Vector3 GetCellGlobalPosition(int cellIndex)
    {
      return Vector3.Transform(GetLocalCellPosition(cellIndex), world);
    }

    /// <summary>
    /// Gets the position of the given index on the given WORLD.
    /// 
    /// This could be accessed both from the constructor (unsafe) and outside (safe) so the result of the method is dependent of the outside parameter world instead of the inner matrix.
    /// </summary>
    /// <param name="cellIndex">The index of the cell to get. This position does not includes the World translation.</param>
    /// <param name="world">The Matrix which to use so that the inner matrix is overridden.</param>
    /// <returns></returns>
    public static Vector3 GetCellGlobalPosition(int cellIndex, Matrix world)
    {
      return Vector3.Transform(GetLocalCellPosition(cellIndex), world);
    }


    /// <summary>
    /// Gets the position without world translation.
    /// </summary>
    /// <param name="cellIndex"></param>
    /// <returns></returns>
    private static Vector3 GetLocalCellPosition(int cellIndex)
    {
      Vector2 pos = helper.GetCoord(cellIndex);
      return new Vector3(pos, 0);
    }

    /// <summary>
    /// True only when this cell is blocked and some blocked cell of the other piece lies within
    /// 0.25 world units of it.
    /// </summary>
    private bool GridHit(Piece piece, int cellIndex)
    {
      if (grid[cellIndex])
      {
        Vector3 pos = GetCellGlobalPosition(cellIndex);
        for (int j = 0; j < piece.grid.Length; ++j)
        {
          if (piece.grid[j])
          {
            Vector3 pos2 = piece.GetCellGlobalPosition(j);
            Vector3 diff = pos - pos2;
            float dist = diff.Length();
            if (dist < 0.25f)
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Compares every blocked cell pair, 16 by 16, in world space. Two pieces clash as soon as any
    /// blocked cells coincide.
    /// </summary>
    public bool Intersects(Piece piece)
    {
      for (int i = 0; i < grid.Length; ++i)
      {
        if (GridHit(piece, i))
          return true;
      }
      return false;
    }

    Patch patch;
    /// <summary>
    /// Keeps the link two-way: the old patch's Piece is cleared, then the new patch points back
    /// here. Reassigning the same patch clears it and sets it again.
    /// </summary>
    public Patch Patch
    {
      get { return patch; }
      set 
      {
        if (patch != null)
          patch.Piece = null;
        patch = value;
        if (patch != null)
          patch.Piece = this;
      }
    }

    /// <summary>
    /// Position is based on the lower left corner.
    /// </summary>
    Vector2 position;
    public Vector2 Position
    {
      get { return position; }
      set { position = value; }
    }

    int rotation;
    public int Rotation
    {
      get { return rotation; }
      set { rotation = value; }
    }

    /// <summary>
    /// Snaps the displayed angle to the logical rotation, skipping the easing in Update.
    /// </summary>
    public void ResetDisplayAngle()
    {
      displayRotation = MathHelper.PiOver2 * rotation;
    }

    float displayRotation = 0;
    public float DisplayRotation
    {
      get { return displayRotation; }
      set { displayRotation = value; }
    }

    /// <summary>
    /// Eases by a fixed fraction per call, independent of gameTime: 15% of the angle gap and 30% of
    /// the offset gap. Example: activating from offset 0 moves it to -0.255 after one call.
    /// </summary>
    public void Update(GameTime gameTime)
    {
      displayRotation += AngleHelper.AngleDiff(displayRotation, MathHelper.PiOver2 * rotation) * 0.15f;
      displayOffset += (displayOffsetTarget - displayOffset) * 0.3f;
    }

    bool isActive;

    /// <summary>
    /// An active piece targets a display offset of -0.85 along local Z; an inactive one returns to
    /// 0.
    /// </summary>
    public bool IsActive
    {
      get 
      {
        return isActive;
      }
      set
      {
        isActive = value;
        if (isActive)
          displayOffsetTarget = -0.85f;
        else
          displayOffsetTarget = 0;
      }
    }

    private float displayOffset;
    private float displayOffsetTarget;

    private bool enabled;
    public bool Enabled
    {
      get { return enabled; }
      set { enabled = value; }
    }

    /// <summary>
    /// The rotation term is displayRotation minus the logical angle, so it shrinks to zero once
    /// Update has caught up, leaving only the remaining animation. The lift offset applies only
    /// while the piece sits on a patch.
    /// </summary>
    public Matrix DisplayWorld
    {
      get
      {
        if (patch != null)
        {
          return Matrix.CreateRotationZ(-MathHelper.PiOver2 * rotation + displayRotation) *
            Matrix.CreateTranslation(0, 0, displayOffset) * world;
        }
        else
        {
          return Matrix.CreateRotationZ(-MathHelper.PiOver2 * rotation + displayRotation) * world;
        }
      }
    }

    WorldVertex[] vertices;
    short[] indicies;
    Quaternion quaternion;
    /// <summary>
    /// Builds the piece geometry from the current grid and world, so call it after both are final.
    /// Top and bottom faces cover the tile. Each blocked border cell gets faces on its two Z sides
    /// and one X-rotated side, plus end faces only where the wrapped neighbour is open. Corner
    /// cells (0, 4, 8, 12) get an extra end. Open non-corner cells get a single face with the extra
    /// flag set. The world at this moment is recorded for NormalWorld.
    /// </summary>
    public void CreateMesh(Vector3 textureCenter, ref Matrix rotation)
    {
      List<WorldVertex> vert = new List<WorldVertex>();
      List<short> ind = new List<short>();

      Matrix mScl = Matrix.CreateScale(1.5f, 1.5f, 0.5f);
      Matrix trans = Matrix.CreateTranslation(new Vector3(0, 0, 0.5f)) * mScl;

      MeshHelper.CreateSide(ref trans, vert, ind, color);

      trans = Matrix.CreateRotationX(MathHelper.ToRadians(180)) * mScl;
      MeshHelper.CreateSide(ref trans, vert, ind, color);
      Matrix mScl2 = Matrix.CreateScale(0.5f, 0.5f, 0.5f);
      Matrix mRot = Matrix.Identity;

      #region level border
      for (int i = 0; i < 16; i++)
      {
        if (i >= 4 && i <= 7) 
          mRot = Matrix.CreateRotationZ(MathHelper.ToRadians(90));
        else if (i >= 8 && i <= 11) 
          mRot = Matrix.CreateRotationZ(MathHelper.ToRadians(180));
        else if (i >= 12 && i <= 15) 
          mRot = Matrix.CreateRotationZ(MathHelper.ToRadians(270));

        Vector3 localPos = GetLocalCellPosition(i);
        if (GridBlocked(i))
        {
          trans = mScl2 * mRot * Matrix.CreateTranslation(localPos);
          MeshHelper.CreateSide(ref trans, vert, ind, color);

          Matrix temp = Matrix.CreateRotationX(MathHelper.ToRadians(180)) * trans;
          MeshHelper.CreateSide(ref temp, vert, ind, color);

          temp = Matrix.CreateRotationX(MathHelper.ToRadians(90)) * trans;
          MeshHelper.CreateSide(ref temp, vert, ind, color);

          if (i == 0 || i == 4 || i == 8 || i == 12)
          {
            temp = Matrix.CreateRotationY(MathHelper.ToRadians(-90)) * trans;
            MeshHelper.CreateSide(ref temp, vert, ind, color);

            if (!GridBlocked((i + 15) % 16))
            {
              temp = Matrix.CreateRotationX(MathHelper.ToRadians(-90)) * trans;
              MeshHelper.CreateSide(ref temp, vert, ind, color);
            }
          }
          else if (!GridBlocked((i + 15) % 16))
          {
            temp = Matrix.CreateRotationY(MathHelper.ToRadians(-90)) * trans;
            MeshHelper.CreateSide(ref temp, vert, ind, color);
          }

          if (!GridBlocked((i + 1) % 16))
          {
            temp = Matrix.CreateRotationY(MathHelper.ToRadians(90)) * trans;
            MeshHelper.CreateSide(ref temp, vert, ind, color);
          }
        }
        else
        {
          if (i == 0 || i == 4 || i == 8 || i == 12)
            continue;
          trans = mScl2 * mRot * Matrix.CreateTranslation(localPos);
          Matrix temp = Matrix.CreateRotationX(MathHelper.ToRadians(-90)) * trans;
          MeshHelper.CreateSide(ref temp, vert, ind, color, true);
        }
      }
      #endregion

      // Texture coordinates come from each vertex's world position relative to textureCenter,
      // turned by the given rotation. Faces whose normal is within about 8 degrees of +Z (dot at
      // least 0.99) get a zero coordinate instead.
      for (int i = 0; i < vert.Count; i++)
      {
        Vector3 texCoord = Vector3.Transform(vert[i].Position, world);
        texCoord -= textureCenter;
        if (Vector3.Dot(vert[i].Normal, new Vector3(0, 0, 1)) >= 0.99f)
          texCoord = new Vector3(0, 0, 0);
        texCoord = Vector3.TransformNormal(texCoord, rotation);
        vert[i] = new WorldVertex(vert[i].Position, texCoord, vert[i].Normal, vert[i].color);
      }

      this.vertices = vert.ToArray();
      indicies = ind.ToArray();

      meshWorld = world;
    }

    /// <summary>
    /// Recolours the existing vertices in place; before CreateMesh there are none and nothing
    /// happens.
    /// </summary>
    public void UpdateColor()
    {
      if (vertices != null)
        for (int i = 0; i < vertices.Length; ++i)
          vertices[i].color = color;
    }

    /// <summary>
    /// Requires CreateMesh to have run, since it draws the stored vertex and index arrays.
    /// </summary>
    public void Render(GraphicsDevice device)
    {

      device.DrawUserIndexedPrimitives<WorldVertex>(PrimitiveType.TriangleList,
        vertices, 0, vertices.Length, indicies, 0, indicies.Length / 3);
    }

    /// <summary>
    /// Disabled pieces never report a hit. The box is rebuilt from the current world first. A hit
    /// is rejected when the ray runs along the piece's transformed -Z normal, that is, when it
    /// reaches the piece from its underside.
    /// </summary>
    public bool Intersect(Ray ray, out float distance)
    {
      if (!enabled)
      {
        distance = 0;
        return false;
      }

      CreateBoundingBox(); // creates the boundingbox from the world matrix

      float? val;
      ray.Intersects(ref boundingBox, out val);
      if (val != null)
      {
        Vector3 cubeNormal = Vector3.TransformNormal(new Vector3(0, 0, -1), world);
        float dot = Vector3.Dot(cubeNormal, ray.Direction);
        if (dot > 0)
        {
          distance = 0;
          return false;
        }
        distance = val.Value;
        return true;
      }
      distance = 0;
      return false;
    }

    /// <summary>
    /// Writes colour, rotation, position, the World orientation as a quaternion, then the patch as
    /// index plus 1, with 0 meaning none. In full mode the 16 grid flags follow. A patch missing
    /// from the list gives IndexOf of -1, which is written as 0 and loads as no patch.
    /// </summary>
    internal void Save(BinaryWriter file, List<Patch> patches, bool saveFull)
    {
      FileHelper.SaveColor(file, color);
      file.Write(rotation);
      FileHelper.SaveVector2(file, position);
      FileHelper.SaveQuaternion(file, Quaternion.CreateFromRotationMatrix(World));
      if (patch == null)
        file.Write(0);
      else
        file.Write(patches.IndexOf(patch) + 1);

      if (saveFull)
      {
        for (int i = 0; i < grid.Length; ++i)
          file.Write(grid[i]);
      }
    }

    internal Piece()
      : this(Color.White)
    {
    }

    public Quaternion Quaternion
    {
      get { return quaternion; }
      set { quaternion = value; }
    }

    /// <summary>
    /// Reads fields in Save's order. Properties link the patch and recolour any existing mesh. The
    /// quaternion is stored but World is not rebuilt from it. In full mode the mesh is rebuilt with
    /// a zero texture centre and no texture rotation.
    /// </summary>
    internal void Load(BinaryReader file, List<Patch> patches, bool loadFull)
    {
      Color = FileHelper.LoadColor(file);
      Rotation = file.ReadInt32();
      Position = FileHelper.LoadVector2(file);
      Quaternion = FileHelper.LoadQuaternion(file);
      int patchNo = file.ReadInt32();
      if (patchNo == 0)
        Patch = null;
      else
        Patch = patches[patchNo - 1];

      if (loadFull)
      {
        for (int i = 0; i < grid.Length; ++i)
          grid[i] = file.ReadBoolean();
        Matrix textureRotation = Matrix.Identity;
        CreateMesh(Vector3.Zero, ref textureRotation);
      }
    }
  }
}
