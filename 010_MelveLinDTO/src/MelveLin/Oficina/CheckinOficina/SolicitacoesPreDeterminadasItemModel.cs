/*
 * One predetermined request: its description, classification type and service type code, all
 * strings.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class SolicitacoesPreDeterminadasItemModel
{
    public string DescricaoSolicitacao { get; set; }
    public string TipoClassificacao { get; set; }
    public string CodigoTipoServico { get; set; }
}
