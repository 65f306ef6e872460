/*
 * Quotation statuses whose values are the character codes of the letters noted beside them, so
 * (char)83 gives 'S'.
 */
namespace MelveLin.DTO.Models.Pecas.Cotacao;

public enum CotacaoStatusComlink
{
    ProntoParaSerEnviada        = 83,   // S
    JaEnviadaAguardandoRetorno  = 69,   // E
    CotacaoComRetornoRecebido   = 78,   // N
    CotacaoCancelada            = 67    // C
}
