/*
 * Holds one returned amount per proposal, negotiation and sequence, with nullable Cliente,
 * ValRetorno, ValComissao and ValIrrf values.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoVeiculoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public int Sequencia { get; set; }
        public int? Cliente { get; set; }
        public decimal? ValRetorno { get; set; }
        public decimal? ValComissao { get; set; }
        public decimal? ValIrrf { get; set; }
    }
}
