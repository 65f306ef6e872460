/*
 * Seller goal: base goal fields plus optional profit target and average ticket.
 */
namespace MelveLin.DTO.Models.VEP;

public class MetaVendedorModel : ResumoMetasBaseModel
{

    public double? LucroObjetivo { get; set; }
    public double? ValorTicketMedio { get; set; }
}
