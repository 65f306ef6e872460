/*
 * Recall list for display, plus a flag saying whether the disable-message checkbox is visible.
 */
namespace MelveLin.DTO.Models.Oficina;

public class MostraRecallModel
{
    public bool CkbDesabilitaMsgVisible { get; set; }
    public List<RecallModel> RecallLista { get; set; }
}
