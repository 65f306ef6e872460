/*
 * Collects Empresa, Revenda, Proposta, two user ids, a contact, a vehicle and a chassis for the
 * check on open internal service orders; no field is validated.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VerificaOSInternaAbertaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Usuario { get; set; }
        public int VendedorUsuario { get; set; }
        public long Contato { get; set; }
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
    }
}
