using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.IntegracaoContabil;

/// <summary>
/// AnoMes holds year and month in six digits, e.g. 202403; the Range checks only the digit count,
/// not a valid month.
/// </summary>
public class AnoMesAux
{
    [Required]
    [Range(000000, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int AnoMes { get; set; }
    [Required]
    [Range(00, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Dia { get; set; }

    /// <summary>
    /// The day as a date: AnoMes 202403 with Dia 15 gives 2024-03-15.
    /// </summary>
    public DateTime ParaData()
    {
        return new DateTime(AnoMes / 100, AnoMes % 100, Dia);
    }
}
