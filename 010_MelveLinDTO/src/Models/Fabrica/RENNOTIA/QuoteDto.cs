/*
 * Holds a quote. It has its detail lines, identifiers, generated PDF data and the flags that
 * choose which PDF content to produce. Customer, contact, seller and manager data complete it.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class QuoteDto
    {
        public List<QuoteDetailDto> QuoteDetails { get; set; }
        /// <summary>
        /// QuoteId is a nullable Guid and QuoteIdString is separate text; nothing here keeps the
        /// two in step.
        /// </summary>
        public Guid? QuoteId { get; set; }
        /// <summary>
        /// Proposta is a non-nullable long, so an unset quote number reads as 0.
        /// </summary>
        public long Proposta { get; set; }
        public string PdfFile { get; set; }
        /// <summary>
        /// The PDF options are bool?, so null (not sent) stays distinct from an explicit false.
        /// </summary>
        public bool? GerarPDFDetalhado { get; set; }
        public bool? GerarPDFSimplificado { get; set; }
        public bool? IncluirFichaTecnica { get; set; }
        public bool? IncluirImagemSerie { get; set; }
        public bool? IncluirServicos { get; set; }
        public int? Cliente { get; set; }
        public long? Contato { get; set; }
        public string Status { get; set; }
        public string Cr093VendedorConcessionariaEmail { get; set; }
        public string Cr093VendedorConcessionariaNome { get; set; }
        public string Cr093VendedorConcessionariaTelefone { get; set; }
        /// <summary>
        /// CustomerIdString is declared decimal despite its name, so it holds a number, not text.
        /// </summary>
        public decimal CustomerIdString { get; set; }
        public string QuoteIdString { get; set; }
        public string SituacaoProposta { get; set; }
        public string SmGerenteConcessionariaEmail { get; set; }
        public string SmGerenteConcessionariaNome { get; set; }
        public string SmGerenteConcessionariaTelefone { get; set; }
        public string SmLocalEntrega { get; set; }
        public string SmProposalDescription { get; set; }
    }
}
