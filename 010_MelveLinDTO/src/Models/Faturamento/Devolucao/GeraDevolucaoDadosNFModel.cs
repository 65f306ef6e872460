/*
 * Extends DevolucaoDadosNFModel with a user, optional entry/exit date, fiscal model code, NFe
 * access key, FatOperacao and note type.
 */
namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class GeraDevolucaoDadosNFModel : DevolucaoDadosNFModel
    {
        public int Usuario { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }
        public string CodigoModeloNFUsoFiscal { get; set; }
        public string NfeChaveAcesso { get; set; }
        public int FatOperacao { get; set; }
        public string TipoNotaFiscal { get; set; }
    }
}
