/*
 * Describes how a piece type picks the cell to grow into next. Each of 16 cells gets a base weight
 * plus a bonus from nProb chosen by that cell's neighbour count. GetIndex then draws one cell by
 * weighted random choice among those not blocked. Callers bracket a run with Begin and End, which
 * clear the blocked-position set, and call AddPosition in between to mark world positions no cell
 * may take. Save and Load persist the 16 weights, 6 bonuses and the noNeighbors flag, but not the
 * name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Cubism.Logic
{
    internal class PieceType
    {
        string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Base probability for each of the 16 cells
        /// </summary>
        float[] probability;
        /// <summary>
        /// Probability addition depending on the number of neighbouring cells
        /// </summary>
        float[] nProb;
        /// <summary>
        /// When set, any free cell with at least one neighbouring cell gets the fixed weight 2
        /// instead of its computed weight.
        /// </summary>
        bool noNeighbors;

        public void Save(System.IO.BinaryWriter file)
        {
            // The layout is 16 floats, then 6 floats, then one bool; Load reads them back in
            // exactly this order.
            for (int i = 0; i < 16; i++)
                file.Write(probability[i]);
            
            for (int i = 0; i < 6; i++)
                file.Write(nProb[i]);

            file.Write(noNeighbors);
        }

        public static PieceType Load(System.IO.BinaryReader file)
        {
            // C# evaluates arguments left to right, so the 22 ReadSingle calls fill p0 to p15 and
            // then n0 to n5 in file order. The name is not stored, so loaded types have an empty
            // name.
            return new PieceType("",
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadSingle(),
            file.ReadBoolean());
        }

        public PieceType(string name, float p0, float p1, float p2, float p3, float p4, float p5, float p6, float p7, float p8, float p9, float p10, float p11, float p12, float p13, float p14, float p15, 
            float n0, float n1, float n2, float n3, float n4, float n5, bool noNeighbors)
        {
            this.name = name;
            probability = new float[16];
            nProb = new float[6];
            probability[0] = p0;
            probability[1] = p1;
            probability[2] = p2;
            probability[3] = p3;
            probability[4] = p4;
            probability[5] = p5;
            probability[6] = p6;
            probability[7] = p7;
            probability[8] = p8;
            probability[9] = p9;
            probability[10] = p10;
            probability[11] = p11;
            probability[12] = p12;
            probability[13] = p13;
            probability[14] = p14;
            probability[15] = p15;
            nProb[0] = n0;
            nProb[1] = n1;
            nProb[2] = n2;
            nProb[3] = n3;
            nProb[4] = n4;
            nProb[5] = n5;
            this.noNeighbors = noNeighbors;

            blocked = new Dictionary<Vector3, bool>();
        }

        /// <summary>
        /// Passes n0 to n5 on to the main constructor; n6 and n7 are accepted but not stored, since
        /// nProb holds six values.
        /// </summary>
        public PieceType(string name, float p0, float p1, float p2, float p3, float p4, float p5, float p6, float p7,
            float p8, float p9, float p10, float p11, float p12, float p13, float p14, float p15,
            float n0, float n1, float n2, float n3, float n4, float n5, float n6, float n7, bool noNeighbors)
            : this(name, p0, p1, p2, p3, p4, p5, p6, p7,
                p8, p9, p10, p11, p12, p13, p14, p15,
                n0, n1, n2, n3, n4, n5, noNeighbors)
        {
        }

        public void Begin()
        {
            blocked.Clear();
        }

        /// <summary>
        /// Keys are positions rounded to whole numbers, so nearby float positions share one key;
        /// only the presence of a key matters, not its bool value.
        /// </summary>
        Dictionary<Vector3, bool> blocked;
        public bool IsBlocked(Piece piece, int cellIndex)
        {
            Vector3 pos = piece.GetCellGlobalPosition(cellIndex);
            // Rounding matches AddPosition, so a cell at (3.9, 0.1, -2.2) matches a blocked entry
            // added at (4, 0, -2).
            Vector3 roundPos = new Vector3((int)Math.Round(pos.X), (int)Math.Round(pos.Y), (int)Math.Round(pos.Z));
            return blocked.ContainsKey(roundPos);
        }

        public int GetIndex(Piece piece, Random rnd, out float propOut)
        {
            List<Prope> props = new List<Prope>(16);
            float total = 0;
            for (int i = 0; i < 16; i++)
            {
                float prop;
                // A weight of -1 excludes the cell, whether the piece's own grid blocks it or a
                // position added through AddPosition does.
                if (piece.GridBlocked(i) || IsBlocked(piece, i))
                    prop = -1;
                else
                {

                    int length = piece.GetCellLength(i);

                    float neighbourProb = 0;

                    // Neighbour counts above 5 share nProb[5]. For example, a cell with length 2,
                    // base weight 0.5 and nProb[2] = 1 gets weight 1.5.
                    if (length > 5)
                        neighbourProb = nProb[5];// Use the last index if there are more than 5 neighboring cells
                    else
                        neighbourProb = nProb[length];// length == 0, 1, 2, 3, 4 or 5

                    prop = probability[i] + neighbourProb; // The base properbility for each cell + the block addition if it is close to the surface

                    if (noNeighbors)// If noNeighbors is set, and there are some neighboring cells, use a fixed probability for that cell.
                        if (length > 0)
                            prop = 2;

                    // For cells 0, 4, 8 and 12, the cell is dropped unless the piece's grid blocks
                    // at least one of the cells just before or just after it.
                    switch (i)
                    {
                        case 0:
                        case 4:
                        case 8:
                        case 12:
                            if (!piece.GridBlocked(i - 1) && !piece.GridBlocked(i + 1))
                                prop = -1;
                            break;
                    }

                }

                // Each kept cell owns the range [total, total + weight]. Weights of 1 and 3 give
                // ranges [0,1] and [1,4], with a total of 4.
                if (prop > -1)
                {
                    props.Add(new Prope(i, prop, total, total + prop));// The index and the properbility for the index
                    total += prop;
                }
            }

            // With a total of 4, a draw of 2.5 falls in [1,4] and selects the second candidate.
            // Ranges share end points, so the earlier range wins on a boundary.
            float selected = (float)rnd.NextDouble() * total;

            for (int i = 0; i < props.Count; i++)
            {
                if (props[i].Hit(selected))
                {
                    propOut = props[i].Properbility;
                    return props[i].Index;
                }
            }

            propOut = 0;
            // Reached when no cell was kept, so props is empty and total is 0; propOut is 0 in
            // that case.
            return -1;// No empty cell!
        }

        /// <summary>
        /// Adds a position defining where a blocked cell is
        /// </summary>
        /// <param name="p"></param>
        public void AddPosition(Vector3 p)
        {
            // Dictionary.Add throws if the same rounded position is added twice before the set is
            // cleared.
            blocked.Add(new Vector3((int)Math.Round(p.X), (int)Math.Round(p.Y), (int)Math.Round(p.Z)), true);
        }

        internal void End()
        {
            blocked.Clear();
        }

        /// <summary>
        /// One candidate cell with its weight and its slice of the cumulative range; Hit includes
        /// both ends of the slice.
        /// </summary>
        struct Prope
        {
            public int Index;
            public float Properbility;
            public float Start;
            public float End;

            public Prope(int index, float properbility, float start, float end)
            {
                Index = index;
                Properbility = properbility;
                Start = start;
                End = end;
            }

            public bool Hit(float value)
            {
                return value >= Start && value <= End;
            }
        }
    }
}
