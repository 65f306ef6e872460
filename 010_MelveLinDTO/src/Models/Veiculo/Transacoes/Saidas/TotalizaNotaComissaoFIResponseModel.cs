/*
 * Result of totalizing: a label's color and caption text, two flags, and nested document-import
 * data of type ObterDadosDocImportResponseModel.
 */
namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class TotalizaNotaComissaoFIResponseModel
    {
        public string LblLogNFComplementarFontColor { get; set; }
        public string LblLogNFComplementarCaption { get; set; }
        public bool TabComplementoAtivo { get; set; }
        public bool ImprimeNotaFiscal { get; set; }
        public ObterDadosDocImportResponseModel DadosDocImport { get; set; }
    }
}
