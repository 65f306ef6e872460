/*
 * Validates a sale-type record: the required empresa, the current and update type codes and the
 * description, followed by optional day counts, factory code, policy, index and payment-condition
 * numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo;

public class VeiTipoComercializacaoRequest
{
    [Required]
    [Range(1, 999999, ErrorMessage = "Valores permitidos é de 1 a 999999.")]
    public int empresa { get; set; }

    /// <summary>
    /// Required rejects null and empty strings and MaxLength(1) caps the length, so exactly one
    /// character passes; the same holds for tipoComercializacaoUpdate.
    /// </summary>
    [Required]
    [MaxLength(1, ErrorMessage = "Apenas um caractere é permitido.")]
    public string tipoComercializacao { get; set; }
    
    [Required]
    [MaxLength(1, ErrorMessage = "Apenas um caractere é permitido.")]
    public string tipoComercializacaoUpdate { get; set; }

    [Required]
    [MaxLength(40, ErrorMessage = "Máximo de 40 caracteres permitidos.")]
    public string desComercializacao { get; set; }

    /// <summary>
    /// Range skips null, so each nullable number in this class is optional and is checked only when
    /// sent.
    /// </summary>
    [Range(0, 99, ErrorMessage = "Valores permitidos são de 1 a 99.")]
    public int? diasVencimentoVeiculo { get; set; }

    /// <summary>
    /// The pattern must match the whole value, so only a single C, U or P passes; null or empty
    /// skips the check.
    /// </summary>
    [MaxLength(1)]
    [RegularExpression("[CUP]", ErrorMessage = "Caracteres permitidos são: C, U ou P." )]
    public string tipoDiasVencimento { get; set; }

    [MaxLength(3, ErrorMessage = "Máximo de 3 caracteres são permitidos.")]
    public string codigoFabrica { get; set; }

    [Range(0, 99, ErrorMessage = "Valores permitidos são de 1 a 99.")]
    public int? politicaComercializacao { get; set; }

    [Range(0, 999, ErrorMessage = "Valores permitidos são de 1 a 99.")]
    public int? diasCarencia { get; set; }

    [Range(0, 99, ErrorMessage = "Valores permitidos são de 1 a 99.")]
    public int? indice { get; set; }

    /// <summary>
    /// RegularExpression converts the char to a string before matching, so 'E' or 'V' passes and
    /// null is not checked.
    /// </summary>
    [RegularExpression("[EV]", ErrorMessage = "Apenas os caracteres E ou V são permitidos.")]
    public char? tipoIndice { get; set; }

    [Range(0, 999, ErrorMessage = "Apenas valores de 1 a 999 são permitidos.")]
    public int? condPagtoValVei { get; set; }

    [Range(0, 999, ErrorMessage = "Apenas valores de 1 a 999 são permitidos.")]
    public int? diasCondPagtoValVei { get; set; }
}
