using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Answer of the CRM to a proposal sent with POST: the proposal with its id, PDF and detail lines.
    /// </summary>
    public class PropostaRetornoPost
    {
        public PropostaRetornoPostProposta Proposta { get; set; }
    }

    public class PropostaRetornoPostProposta
    {
        public Guid? QuoteId { get; set; }
        public string PdfFile { get; set; }
        public List<QuoteDetailDto> RetornoQuoteDetails { get; set; }
    }

    /// <summary>
    /// Answer of the CRM to a proposal sent with PATCH: the quote sits one level deeper than in the POST answer.
    /// </summary>
    public class PropostaRetornoPatch
    {
        public PropostaRetornoPatchResponse ResponseProposta { get; set; }
    }

    public class PropostaRetornoPatchResponse
    {
        public QuoteDto Quote { get; set; }
        public string PdfFile { get; set; }
    }

    /// <summary>
    /// Answer of the CRM to a proposal vehicle sent with POST or PATCH.
    /// </summary>
    public class PropostaVeiculoRetorno
    {
        public QuoteDetailDto Veiculo { get; set; }
    }
}
