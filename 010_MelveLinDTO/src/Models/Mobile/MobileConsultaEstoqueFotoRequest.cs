/*
 * Identifies a vehicle by Empresa, Chassi and Modelo, plus the string Arquivo.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class MobileConsultaEstoqueFotoRequest
    {
        public int Empresa { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public string Arquivo { get; set; }
    }
}
