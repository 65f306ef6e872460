/*
 * Labour key: Empresa plus the Maodeobra code as a string.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaMaodeobraBaseModel
    {
        public int Empresa { get; set; }
        public string Maodeobra { get; set; }
    }
}
