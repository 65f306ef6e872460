/*
 * Identifies a vehicle by Empresa, Chassi and Modelo, plus an integer IdFoto.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class MobileConsultaEstoqueFotoCapaRequest
    {
        public int Empresa { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public int IdFoto { get; set; }
    }
}
