/*
 * Request for the recent change rows of one Contato, addressed by Empresa, Revenda and a long
 * Contato. The Required messages appear only if binding yields null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class ObterUltimasAlteracoesDepartamentoRequest
{
    [Required(ErrorMessage = "Código da empresa não informado!")]
    public int Empresa { get; set; }

    [Required(ErrorMessage = "Código da revenda não informado!")]
    public int Revenda { get; set; }

    [Required(ErrorMessage = "Código do contato não informado!")]
    public long Contato { get; set; }
}
