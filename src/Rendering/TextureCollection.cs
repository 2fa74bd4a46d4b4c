/*
 * Lists the files in one directory whose names contain a given substring. On LoadContent it loads
 * each one through the ContentTracker as a texture keyed by its content name, after a fallback "No
 * texture" entry loaded from "NoTexture". The integer indexer returns the texture at that position
 * in the dictionary's enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using GameEngine.ContentLoader;

namespace Cubism.Rendering
{
    class TextureCollection
    {
        string path;
        string fileContains;

        List<FileInfo> infos;
        Dictionary<string, Texture2D> textures;

        public string Path
        {
            get { return path; }
        }

        public string FileContains
        {
            get { return fileContains; }
        }

        public List<FileInfo> Infos
        {
            get { return infos; }
        }

        public TextureCollection(string path, string fileContains)
        {
            this.path = path;
            this.fileContains = fileContains;

            // The directory is scanned once, here, so files added later are not seen; a missing
            // directory makes GetFiles throw.
            string[] files = Directory.GetFiles(this.path, "*.*");

            infos = new List<FileInfo>();

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo info = new FileInfo(files[i]);

                // An empty fileContains matches every file, since any string contains the empty
                // string.
                if (info.Name.Contains(this.fileContains))
                    infos.Add(info);
            }

            textures = new Dictionary<string, Texture2D>();
        }

        public void LoadContent(GraphicsDevice device, ContentTracker content)
        {
            textures.Clear();

            // Removes "Content/" to get names relative to the content root. For example, path
            // "Content/Textures/" and file "brick.png" give the name "Textures/brick".
            string p = path.Replace("Content/", "");

            // Clearing first lets LoadContent run again without duplicate-key errors. Two files
            // differing only in extension still map to the same name, and the second Add throws.
            textures.Add("No texture", content.Load<Texture2D>("NoTexture"));

            for (int i = 0; i < infos.Count; i++)
            {
                FileInfo info = infos[i];

                string name = p + info.Name.Substring(0, info.Name.Length - info.Extension.Length);

                textures.Add(name, content.Load<Texture2D>(name));
            }
        }

        public Texture2D this[int index]
        {
            get
            {
                // Walks the values one by one, so each lookup is linear in the count; an index out
                // of range returns null.
                int i = 0;
                foreach (Texture2D t in textures.Values)
                {
                    if (index == i)
                        return t;

                    i++;
                }

                return null;
            }
        }

        public Dictionary<string, Texture2D> Textures
        {
            get { return textures; }
            set { textures = value; }
        }
    }
}
