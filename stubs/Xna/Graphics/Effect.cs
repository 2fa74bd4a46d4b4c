// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): plain effect; parameters keep the values set, passes draw nothing.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : GraphicsResource
    {
        private Effect()
        {
            this.CurrentTechnique = this.Techniques[0];
        }

        public EffectParameterCollection Parameters { get; } = new EffectParameterCollection();
        public EffectTechnique[] Techniques { get; } = { new EffectTechnique() };
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin()
        {
        }

        public void End()
        {
        }

        public void CommitChanges()
        {
        }
    }

    // The effect file is a blank placeholder, so a parameter is made the first time it is asked for.
    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// Any name gives a parameter here; XNA's collection gives null for a name the effect does
        /// not declare.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!this.parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    this.parameters[name] = parameter;
                }
                return parameter;
            }
        }
    }

    public class EffectParameter
    {
        /// <summary>
        /// The value is stored but cannot be read back here; XNA's parameter has getters such as
        /// GetValueSingle.
        /// </summary>
        private object value;

        internal EffectParameter()
        {
        }

        public void SetValue(bool value)
        {
            this.value = value;
        }

        public void SetValue(float value)
        {
            this.value = value;
        }

        public void SetValue(Vector3 value)
        {
            this.value = value;
        }

        public void SetValue(Vector4 value)
        {
            this.value = value;
        }

        public void SetValue(Matrix value)
        {
            this.value = value;
        }

        public void SetValue(Texture value)
        {
            this.value = value;
        }
    }

    public class EffectTechnique
    {
        public EffectPass[] Passes { get; } = { new EffectPass() };
    }

    public class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
