using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral;

/// <summary>
/// Opportunity of a process. Empresa and Revenda must be 1 to 9999, so zero fails validation.
/// </summary>
public class CacProcessoOportunidadeModel
{
    /// <summary>
    /// Código da empresa
    /// </summary>
    [Required] [Range(1, 9999, ErrorMessage = "O valor deve estar entre 1 e 9999.")]
    public int Empresa { get; set; }

    /// <summary>
    /// Código da revenda
    /// </summary>
    [Required] [Range(1, 9999, ErrorMessage = "O valor deve estar entre 1 e 9999.")]
    public int Revenda { get; set; }

    /// <summary>
    /// Código da oportunidade
    /// </summary>
    [Range(0, 999, ErrorMessage = "O valor deve estar entre 1 e 9999.")]
    public int? CodigoOportunidade { get; set; }

    /// <summary>
    /// Descrição da oportunidade
    /// </summary>
    [MaxLength(80)]
    public string? Descricao { get; set; }

    /// <summary>
    /// V -> Verificação Processo S -> Simulação de Atendimento
    /// </summary>
    [RegularExpression("[VS]", ErrorMessage = "V -> Verificação Processo S -> Simulação de Atendimento ")]
    public char? Tipo { get; set; }
}
