/*
 * A contact reason: Motivo code and DesMotivo description, with company and dealer.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerMotivoContatoModel
    {
        public int Motivo { get; set; }
        public string DesMotivo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
