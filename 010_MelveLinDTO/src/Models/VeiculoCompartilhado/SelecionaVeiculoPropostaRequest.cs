/*
 * Request to select a vehicle for a proposal, keyed by Empresa, Revenda, Proposta, Contato and
 * Cliente, with EmpresaVeiculo and a VeiculoAnterior sent alongside Veiculo.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class SelecionaVeiculoPropostaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Proposta { get; set; }
        public long Contato { get; set; }
        public int Cliente { get; set; }
        public int EmpresaVeiculo { get; set; }
        public string Veiculo { get; set; }
        public string VeiculoAnterior { get; set; }
    }
}
