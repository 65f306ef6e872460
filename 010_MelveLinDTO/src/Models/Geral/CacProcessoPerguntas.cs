using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral;

/// <summary>
/// Question tied to a process and an opportunity. CodigoPergunta is required and must be 1 to 9999.
/// </summary>
public class CacProcessoPerguntasModel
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
    /// Código do processo
    /// </summary>
    [Range(0, 999, ErrorMessage = "O valor deve estar entre 1 e 9999.")]
    public int? CodigoProcesso { get; set; }

    /// <summary>
    /// Código da pergunta
    /// </summary>
    [Required] [Range(1, 9999, ErrorMessage = "O valor deve estar entre 1 e 9999.")]
    public int CodigoPergunta { get; set; }

    /// <summary>
    /// Código da oportunidade
    /// </summary>
    [Range(0, 999, ErrorMessage = "O valor deve estar entre 1 e 9999.")]
    public int? CodigoOportunidade { get; set; }

    /// <summary>
    /// Descrição da pergunta
    /// </summary>
    [MaxLength(2000)]
    public string? Descricao { get; set; }

    /// <summary>
    /// `char(1) - 'S'` <br/> S -> Ativo N -> Inativo
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "S -> Ativo N -> Inativo ")]
    public char? Inativo { get; set; }
}

/// <summary>
/// Filter for listing questions. Only Empresa and Revenda are required; the other fields may stay
/// null.
/// </summary>
public class CacProcessoPerguntasRequest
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
    /// Código do processo
    /// </summary>
    [Range(0, 999, ErrorMessage = "O valor deve estar entre 1 e 9999.")]
    public int? CodigoProcesso { get; set; }

    /// <summary>
    /// Descrição da pergunta
    /// </summary>
    [MaxLength(2000)]
    public string? Descricao { get; set; }
}
