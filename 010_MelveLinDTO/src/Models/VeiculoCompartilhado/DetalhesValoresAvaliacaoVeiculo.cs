/*
 * Pairs a non-nullable decimal appraisal amount with an optional proposal number and sale value.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DetalhesValoresAvaliacaoVeiculo
    {
        public decimal ValAvaliacao { set; get; }
        public int? Proposta { set; get; }
        public decimal? ValorVenda { set; get; }
    }
}
