/*
 * Pairs new row values with the key that locates the row to change.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PecItemRelacaoEstruturaUpdateModel
{
    public PecItemRelacaoModel NovosDadosRegistro { get; set; }
    public PecItemRelacaoBaseModel IdentificadorRegistro { get; set; }
}
