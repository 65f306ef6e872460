using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo;

/// <summary>
/// Confirms importing the checklist items chosen in the company settings into one proposal.
/// </summary>
public class ConfirmarImportacaoChecklistModel
{
    /// <summary>
    /// Range starts at 1, so an omitted int, which stays 0, fails validation even though Required
    /// alone would pass it.
    /// </summary>
    [Required]
    [Range(1, 999999, ErrorMessage = "Empresa valor permitido dentre 1 e 999999.")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 999999, ErrorMessage = "Revenda valor permitido dentre 1 e 999999.")]
    public int Revenda { get; set; }

    [Required]
    [Range(1, 999999, ErrorMessage = "Proposta valor permitido dentre 1 e 999999.")]
    public int Proposta { get; set; }

    /// <summary>
    /// Item selecionado na interface de configurações da empresa na aba Checklist (IDChecklist, IDChecklist, ...)
    /// </summary>
    [DefaultValue("")]
    public string Selecionados { get; set; }

    /// <summary>
    /// Usuário de login
    /// </summary>
    public int Usuario { get; set; }
}
