/*
 * Extends OfiSolicitacaoPadraoModel with an NroOrcamento of up to ten digits and an optional
 * description capped at 400 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class SolicitacaoConsultaOrcamentoModel : OfiSolicitacaoPadraoModel
{
    [Range(0, 9999999999, ErrorMessage = "Nro do Orçamento deve ter um máximo de 10 digitos.")]
    public long NroOrcamento { set; get; }

    [MaxLength(400)] public string? DesSolicitacao { set; get; }
}
