/*
 * Holds a single optional character code, which is null when not supplied.
 */
namespace MelveLin.DTO.Models.Oficina;

public class ConsultaSolicitacaoPorTipo
{
    public char? TipoServicoOs { get; set; }
}
