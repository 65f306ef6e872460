/*
 * Holds a stock item code with a required Substituicao flag and an optional AcrescimoDesconto
 * flag.
 */
namespace MelveLin.DTO.Models.Pecas;

public class AuxiliarItemModel
{
    public char Substituicao { get; set; }
    public char? AcrescimoDesconto { get; set; }
    public int ItemEstoque { get; set; }
}
