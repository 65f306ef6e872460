/*
 * Pairs a single-character category identification with its category type string.
 */
namespace MelveLin.DTO.Models.Pecas;

public class IdentificacaoCategoriaModel
{
    public char Identificacao { get; set; }
    public string TipoCategoria { get; set; }
}
