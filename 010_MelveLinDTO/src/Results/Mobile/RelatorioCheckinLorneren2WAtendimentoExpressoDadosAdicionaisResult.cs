/*
 * Extends the check-in report's additional data with an order number and a budget value.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class RelatorioCheckinLorneren2WAtendimentoExpressoDadosAdicionaisResult : RelatorioCheckinLorneren2WDadosAdicionaisResult
    {
        /// <summary>
        /// Copies only Observacao from the given object, so NroOs and ValorOrcamento keep their
        /// defaults of null and 0 until set. A null argument throws NullReferenceException.
        /// </summary>
        public RelatorioCheckinLorneren2WAtendimentoExpressoDadosAdicionaisResult(RelatorioCheckinLorneren2WDadosAdicionaisResult dados)
        {
            Observacao = dados.Observacao;
        }

        public string NroOs { get; set; }

        public decimal ValorOrcamento { get; set; }
    }
}
