/*
 * Holds one configurable entry made of a visibility flag, a char Value and a Label string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ParametroConfiguracaoAbaModel
    {
        public bool Visible { get; set; }

        public char Value { get; set; }

        public string Label { get; set; }
    }
}
