
/*
 * Inherits every Nfe field of ImportacaoNotaItemClickResult and adds the note identifiers plus
 * CkbImportacao, so the request holds all the result's fields as well.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ImportacaoNotaItemClickRequest : ImportacaoNotaItemClickResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public char? CkbImportacao { get; set; }
    }
}
