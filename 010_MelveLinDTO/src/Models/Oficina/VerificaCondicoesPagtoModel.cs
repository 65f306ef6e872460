/*
 * Orcamento data for a payment-condition check, where FormaPgto may be null but TipoServicoOs may
 * not.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class VerificaCondicoesPagtoModel
    {
        public int NroOrcamento { get; set; }
        public char? FormaPgto { get; set; }
        public int Situacao { get; set; }
        public char TipoServicoOs { get; set; }
    }
}
