/*
 * Holds a material and a shader together as plain public fields.
 */
namespace App.PetPlacement
{
    public class RenderStyle
    {
        public UnityEngine.Material Material;
        public UnityEngine.Shader ShaderProgram;
    }
}
