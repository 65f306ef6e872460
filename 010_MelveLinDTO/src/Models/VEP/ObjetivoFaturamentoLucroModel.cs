/*
 * Revenue and optional profit target for one year-month and a force code.
 */
namespace MelveLin.DTO.Models.VEP;

public class ObjetivoFaturamentoLucroModel
{
    public long AnoMes { get; set; }
    public double FatObjetivo { get; set; }
    public double? LucObjetivo { get; set; }
    public char Forca { get; set; }
}
