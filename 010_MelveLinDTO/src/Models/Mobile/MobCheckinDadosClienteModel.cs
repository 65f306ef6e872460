/*
 * Links a check-in of a company and dealer to a client code and an owner name.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class MobCheckinDadosClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroCheckin { get; set; }
        public int Cliente { get; set; }
        public string Proprietario { get; set; }
    }
}
