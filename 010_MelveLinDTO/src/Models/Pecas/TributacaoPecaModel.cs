/*
 * Pairs an int code with an optional 64-bit value.
 */
namespace MelveLin.DTO.Models.Pecas;

public class TributacaoPecaModel
{
    public int CodigoTributacaoS { get; set; }
    public long? PosicaoFiscal { get; set; }
}
