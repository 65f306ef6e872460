/*
 * Extends FatMovimentoCapaBaseModel with the user, an optional AtendimentoCampoOS, print and
 * display flags, and whether a pre-note was generated, with its optional number.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class CondPagtoNotaEntradaRequest : FatMovimentoCapaBaseModel
    {
        public long? AtendimentoCampoOS { get; set; }
        public int Usuario { get; set; }
        public bool ImprimeNFImportados { get; set; }
        public bool MostrarParametrosAutoshop { get; set; }
        public bool GerouPreNota { get; set; }
        public long? NumeroPreNF { get; set; }
    }
}
