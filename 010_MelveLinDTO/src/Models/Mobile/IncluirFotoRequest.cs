/*
 * Carries one photo as a string together with the Empresa, Chassi and Modelo it belongs to.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class IncluirFotoRequest
    {
        public int Empresa { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public string Foto { get; set; }
    }
}
