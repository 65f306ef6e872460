/*
 * Verification result: a label's color and caption, two flags, an NFe access-key string and the
 * original fiscal operation. It also nests document-import data and the two-flag
 * ImportaNotaAjusteEstornoResponseModel.
 */
namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class VerificaNFResponseModel
    {
        public string LblLogNFComplementarFontColor { get; set; }
        public string LblLogNFComplementarCaption { get; set; }
        public bool BPvNFComplementar { get; set; }
        public bool BPvNotaProdImportado { get; set; }
        public string NfeChaveAcesso { get; set; }
        public int FatOperacaoOriginal { get; set; }
        public ObterDadosDocImportResponseModel DadosDocImport{ get; set; }
        public ImportaNotaAjusteEstornoResponseModel ImportaNotaAjusteEstorno { get; set; }
    }
}
