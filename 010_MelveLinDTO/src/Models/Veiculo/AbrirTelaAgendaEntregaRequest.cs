/*
 * Bundles Empresa, Revenda, Proposta and Veiculo as one request; Proposta is a long.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AbrirTelaAgendaEntregaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Proposta { get; set; }
        public string Veiculo { get; set; }
    }
}
