/*
 * Sales target with optional profit value and contact count.
 */
namespace MelveLin.DTO.Models.VEP;

public class ResumoMetasBaseModel
{
    public double VendaObjetivo { get; set; }
    public decimal? LucroObjetivoValor { get; set; }
    public int? QuantidadeContatos { get; set; }
}
