namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Returns the result of the check. It holds NfComplementar, the label text and color, the
    /// access key and model code, a nullable department and client, and a required DtaNfAjuste.
    /// </summary>
    public class VerificaNotaFiscalResult
    {
        public bool NfComplementar { get; set; }
        public string CorLabelNotaFiscal { get; set; }
        public string TextoLabelNotaFiscal { get; set; }
        public string NfeChaveAcesso { get; set; }
        public string CodModeloNfUsofiscal { get; set; }
        public int? DepartamentoNfAjuste { get; set; }
        public int? ClienteNfAjuste { get; set; }
        public DateTime DtaNfAjuste { get; set; }
    }
}
