/*
 * Request to import purchase orders into a Pedido, with validation on Empresa, Revenda and the
 * seven-character Pedido.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas;

public class ImportarOrdemCompraRequest
{
    /// <summary>
    /// Range fills {0}, {1} and {2} with the name, minimum and maximum, giving "O campo Empresa
    /// pode ter valores entre 0 e 999999."
    /// </summary>
    [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
    [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
    public int Empresa { get; set; }

    [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
    [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
    public int Revenda { get; set; }

    [Required]
    [MaxLength(7)]
    public string? Pedido { get; set; }

    public string? SelecionadosOrdemCompra { get; set; }
    public int? Menu { get; set; }
}
