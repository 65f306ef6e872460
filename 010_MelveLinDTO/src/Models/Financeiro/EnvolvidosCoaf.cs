/*
 * Describes one person involved in an occurrence, keyed by Lote and SeqOcorrencia like
 * OcorrenciasCoaf and numbered within it by SeqEnvolvido. Numeric codes and 0/1 flags are
 * range-checked when DataAnnotations validation runs.
 */
#region

using System.ComponentModel.DataAnnotations;

#endregion

namespace MelveLin.DTO.Models.Financeiro;

public class EnvolvidosCoaf
{
    [Required]
    [Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999999999")]
    public long Lote { get; set; }

    [Required]
    [Range(1, 99999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99999")]
    public int SeqOcorrencia { get; set; }

    [Required]
    [Range(1, 99999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99999")]
    public int SeqEnvolvido { get; set; }

    /// <summary>
    /// Stored as a number of up to 14 digits, so leading zeros are not kept; 0 fails the range.
    /// </summary>
    [Required]
    [Range(1, 99999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99999999999999")]
    public long CpfCnpj { get; set; }
    /// <summary>
    /// Optional: null passes, but a name that is given must be 3 to 150 characters, so "Al" fails.
    /// </summary>
    [StringLength(150, MinimumLength = 3, ErrorMessage = "O campo {0} aceita no máximo 150 e mínimo 3 caractere(s)")]
    public string Nome { get; set; }

    /// <summary>
    /// Nullable, so Required rejects null; a value that is set must lie in 1..999.
    /// </summary>
    [Required]
    [Range(1, 999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999")]
    public int? CodTipoEnvolvido { get; set; }

    [Required]
    [Range(0, 1, ErrorMessage = "O campo {0} aceita valores 0 ou 1")]
    public int PessoaObrigatoria { get; set; }

    [Required]
    [Range(0, 1, ErrorMessage = "O campo {0} aceita os valores 0 ou 1")]
    public int PessoaPoliticamenteExposta { get; set; }

    [Required]
    [Range(0, 4, ErrorMessage = "O campo {0} aceita os valores de 0 a 4")]
    public int ServidorPublico { get; set; }
}
