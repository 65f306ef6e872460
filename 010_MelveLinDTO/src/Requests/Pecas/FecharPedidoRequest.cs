/*
 * Identifies the Pedido to close by Empresa, Revenda and Pedido code, and carries optional answers
 * to three authorization questions.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas;

public class FecharPedidoRequest
{
    /// <summary>
    /// The range 0 to 999999 keeps Empresa to six digits: 999999 passes and 1000000 fails with this
    /// message.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    [Required]
    [MaxLength(7)]
    public string Pedido { get; set; }
    public string? PerguntaAutorizarChassiNaoCadastrado { get; set; }
    public string? PerguntaAutorizarValorMensalPedidosUltrapassado { get; set; }
    public string? PerguntaAutorizarValorMinimoMensalNaoAtingido { get; set; }
}
