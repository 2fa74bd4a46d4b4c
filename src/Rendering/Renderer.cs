/*
 * Generic base for the game's renderers. It owns a shader effect loaded from content and copies
 * lighting and rendering switches into that effect's parameters. LoadContent must run before any
 * setter or Render, because each of them writes to the effect. Subclasses call the base Render to
 * set world, view and projection and to bind a WorldVertex declaration, then draw their own
 * objects. A texture switch stays off until a non-null texture has been set for it.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Cubism.Logic;

namespace Cubism.Rendering
{
    public enum TextureType { Normal, Highlights}
    abstract class Renderer<T>
    {
        /// <summary>
        /// Array of indices
        /// </summary>
        protected short[] indcies;
        /// <summary>
        /// Array of vertices
        /// </summary>
        protected WorldVertex[] vertices;

        protected Effect effect;
        protected VertexDeclaration vertexDeclaration;

        /// <summary>
        /// SetTexture and SetNormalTexture set these flags; while a flag is false, the matching
        /// Enabled setter forces its switch off.
        /// </summary>
        bool textureIsValid = false;
        bool normalTextureIsValid = false;

        float darkStrength;

        bool textureEnabled;
        bool normalTextureEnabled;
        float normalStrength;
        bool doNotRenderNormalMapOnSides;

        bool useColorTinting;


        public virtual void LoadContent(GraphicsDevice device, GameEngine.ContentLoader.ContentTracker content) {
            effect = content.Load<Effect>("Effects\\Effect");
            // The default lighting is a white front light along +z with black back light and black
            // ambient light.
            SetFrontLight(Vector3.Normalize(new Vector3(0, 0, 1)), Color.White,
                new Vector3(0, 0, 1), Color.Black, Color.Black);
            // No texture is set yet, so this always writes false to the effect.
            TextureEnabled = false;

            List<string> assets = content.GetLoadedAssetNames();
        }
        /// <summary>
        /// Renders the cube
        /// </summary>
        /// <param name="device">The device the cube is associated to</param>
        /// <param name="world">The world position of the cube</param>
        /// <param name="view">The camera position</param>
        /// <param name="projection">The perspective matrix</param>
        public virtual void Render(List<T> objects, GraphicsDevice device, Matrix world, Matrix view, Matrix projection)
        {
            effect.Parameters["World"].SetValue(world);
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);

            // The declaration is created on the first render and made again whenever the device
            // passed in differs from the one it was built for.
            if (vertexDeclaration == null) {
                vertexDeclaration = new VertexDeclaration(device, WorldVertex.VertexElements);
            }

            if (vertexDeclaration.GraphicsDevice != device) {
                vertexDeclaration.Dispose();
                vertexDeclaration = new VertexDeclaration(device, WorldVertex.VertexElements);
            }
            // This binds the declaration for the draw calls that the subclass makes after this
            // base call.
            device.VertexDeclaration = vertexDeclaration;
        }

        public virtual void SetFrontLight(Vector3 frontLightDirection, Color frontLightColor,
            Vector3 backLightDirection, Color backLightColor, Color ambientLight)
        {
            effect.Parameters["FrontLightDirection"].SetValue(frontLightDirection);
            effect.Parameters["FrontLightColor"].SetValue(frontLightColor.ToVector4());
            effect.Parameters["BackLightDirection"].SetValue(backLightDirection);
            effect.Parameters["BackLightColor"].SetValue(backLightColor.ToVector4());
            effect.Parameters["AmbientLight"].SetValue(ambientLight.ToVector4());
        }

        public void SetTexture(string param, Texture texture)
        {
            effect.Parameters[param].SetValue(texture);
            // A null texture turns texturing off and a non-null one turns it on; TextureEnabled
            // can later switch it only while the texture is valid.
            textureIsValid = (texture != null);
            TextureEnabled = textureIsValid;
        }

        public void SetNormalTexture(string param, Texture texture)
        {
            effect.Parameters[param].SetValue(texture);
            normalTextureIsValid = (texture != null);
            NormalTextureEnabled = normalTextureIsValid;
        }

        public virtual void Update(GameTime gameTime) {

        }

        /// <summary>
        /// This and the other setters below write straight to the effect, so they need the effect
        /// that LoadContent loads.
        /// </summary>
        public float DarkStrength {
            get { return darkStrength; }
            set {
                darkStrength = value;
                effect.Parameters["DarkStrength"].SetValue(darkStrength);
            }
        }

        public bool TextureEnabled {
            get { return textureEnabled; }
            set {
                // Setting true without a valid texture stores and sends false, for example after
                // SetTexture(param, null).
                if (!textureIsValid)
                    value = false;
                textureEnabled = value;
                effect.Parameters["TextureEnabled"].SetValue(textureEnabled);
            }
        }

        public bool NormalTextureEnabled {
            get { return normalTextureEnabled; }
            set {
                // This follows the same rule as TextureEnabled, guarded by the normal texture set
                // through SetNormalTexture.
                if (!normalTextureIsValid)
                    value = false;
                normalTextureEnabled = value;
                effect.Parameters["NormalTextureEnabled"].SetValue(normalTextureEnabled);
            }
        }

        public float NormalStrength {
            get { return normalStrength; }
            set {
                normalStrength = value;
                effect.Parameters["NormalStrength"].SetValue(normalStrength);
            }
        }

        public bool DoNotRenderNormalMapOnSides {
            get { return doNotRenderNormalMapOnSides; }
            set {
                doNotRenderNormalMapOnSides = value;
                effect.Parameters["DoNotRenderNormalMapOnSides"].SetValue(doNotRenderNormalMapOnSides);
            }
        }

        public bool UseColorTinting {
            get { return useColorTinting; }
            set {
                useColorTinting = value;
                effect.Parameters["UseColorTinting"].SetValue(useColorTinting);
            }
        }
    }
}
