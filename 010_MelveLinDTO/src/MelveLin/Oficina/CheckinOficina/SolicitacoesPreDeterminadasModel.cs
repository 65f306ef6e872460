/*
 * A predetermined request that also holds child requests, giving a two-level list.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class SolicitacoesPreDeterminadasModel : SolicitacoesPreDeterminadasItemModel
{
    public List<SolicitacoesPreDeterminadasItemModel> Solicitacoes { get; set; } = new();
}
