/*
 * Combines an optional SomaIcmsRetidoNota flag character with a non-nullable double IcmsRetido.
 */
namespace MelveLin.DTO.Models.Pecas;

public class AuxiliarFatCodFiscalOperacaoModel
{
    public char? SomaIcmsRetidoNota { get; set; }
    public double IcmsRetido { get; set; }
}
