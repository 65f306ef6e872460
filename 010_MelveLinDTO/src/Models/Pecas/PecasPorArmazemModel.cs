/*
 * Groups PecArmazemModel items for one contact, identified by Empresa, Revenda and Contato.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PecasPorArmazemModel
{
    public List<PecArmazemModel> ItensArmazem { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
}
