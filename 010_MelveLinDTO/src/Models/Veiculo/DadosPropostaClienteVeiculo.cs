/*
 * Links a proposal keyed by Empresa, Revenda and Proposta to client, contact and seller codes;
 * Cliente and Contato are longs.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosPropostaClienteVeiculo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public long Cliente { get; set; }
        public long Contato { get; set; }
        public int Vendedor { get; set; }
    }
}
