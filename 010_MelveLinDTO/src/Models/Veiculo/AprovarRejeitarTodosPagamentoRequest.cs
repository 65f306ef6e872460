/*
 * Base request that names a proposal negotiation by company, dealer, proposal, negotiation, user
 * and client, with optional vehicle, login and password text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class AprovarRejeitarTodosPagamentoRequest
{
    /// <summary>
    /// For these int properties, Required is met by any value, including 0, because an int is never
    /// null.
    /// </summary>
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public int Proposta { get; set; } = 0;

    [Required]
    public int Negociacao { get; set; }

    [Required]
    public int Usuario { get; set; }

    [Required]
    public int Cliente { get; set; }

    public string? Veiculo { get; set; }

    public string? LoginUsuario { get; set; }

    public string? SenhaUsuario { get; set; }
}
