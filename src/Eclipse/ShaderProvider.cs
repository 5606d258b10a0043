using UnityEngine;
using System.Collections.Generic;

namespace Eclipse
{
    public class ShaderProvider: SingletonBehaviour<ShaderProvider>
    {
        // Cache of the shader found for each Eclipse shader.
        private Dictionary<EclipseShader, Shader> _shaderDatabase = new Dictionary<EclipseShader, Shader>();

        public void ClearDatabase()
        {
            _shaderDatabase.Clear();
        }

        public string GetShaderPath(EclipseShader shader)
        {
            // The enum's name is appended with no separator, so a value named Glow gives
            // "Hidden/EclipseGlow".
            return "Hidden/Eclipse"+shader;
        }
        /// <summary>
        /// Returns the shader according to the Eclipse shader at this index.
        /// </summary>
        public Shader this[EclipseShader shader]
        {
            get {
                Shader retval;
                if (!_shaderDatabase.TryGetValue(shader, out retval))
                {       // Otherwise look the shader up by its path and cache it
                    string shaderPath = GetShaderPath(shader);
                    retval = Shader.Find(shaderPath);

                    if (retval == null)
                        Debug.LogError("Couldn't find shader '" + shaderPath + "'.");

                    // A null result is cached too, so a missing shader is logged once and stays
                    // null until ClearDatabase runs.
                    _shaderDatabase[shader] = retval;
                }

                return retval;
            }
        }
    }
}
