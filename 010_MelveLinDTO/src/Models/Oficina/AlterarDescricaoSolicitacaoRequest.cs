/*
 * A request to change the description of one solicitation, keyed by Empresa, Revenda, Usuario,
 * Contato and NroSolicitacao. The three text fields are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class AlterarDescricaoSolicitacaoRequest
{
    /// <summary>
    /// Required never fails on these value types, because a key that was not sent binds as 0 and
    /// still passes.
    /// </summary>
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public int Usuario { get; set; }

    [Required]
    public long Contato { get; set; }

    [Required]
    public int NroSolicitacao { get; set; }

    public string? TipoServico { get; set; }
    public string? DesSolicitacao { get; set; }
    public string? NovaDescricao { get; set; }
}
