/*
 * Holds flags named for the visibility of tabs, fiscal cost and profit, and a history button on
 * the client history screen. Every flag starts as true, so a caller only needs to set the ones it
 * wants off.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ConsultaHistoricoClienteModel
    {
        /// <summary>
        /// A deserializer that leaves this property out keeps the initial true, not false.
        /// </summary>
        public bool MovFiscalCustoVisivel { get; set; } = true;

        public bool MovFiscalLucroVisivel { get; set; } = true;

        public bool TabPageMovFiscalVisivel { get; set; } = true;

        public bool TabPageMovFinanceiraVisivel { get; set; } = true;

        public bool TabPagePerfilFrotaVisivel { get; set; } = true;

        public bool TabPageContatosVisivel { get; set; } = true;

        public bool TabPageVeiculosVisivel { get; set; } = true;

        public bool TabPageServicosVisivel { get; set; } = true;

        public bool TabPageQuestionariosVisivel { get; set; } = true;

        public bool TabPageReclamacoesVisivel { get; set; } = true;

        public bool TabPageCampanhasVisivel { get; set; } = true;

        public bool TabPageTitulosVisivel { get; set; } = true;

        public bool ButtonHistoricoVisivel { get; set; } = true;

    }
}
