/*
 * Identifies one posting line by Empresa, Revenda, AnoMes and Lancamento, plus Conta and Natureza,
 * all required and bounded by DataAnnotations.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.IntegracaoContabil;

public class DadosCTBLancamentoAux
{
    [Required]
    [Range(000000, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }
    [Required]
    [Range(00, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }
    [Required]
    [Range(000000, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int AnoMes { get; set; }
    [Required]
    [Range(000000000, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
    public int Lancamento { get; set; }
    /// <summary>
    /// Required rejects null and empty strings by default, and MaxLength caps Conta at 15
    /// characters.
    /// </summary>
    [Required]
    [MaxLength(15)]
    public string Conta { get; set; }
    [Required]
    public char Natureza { get; set; }
}
