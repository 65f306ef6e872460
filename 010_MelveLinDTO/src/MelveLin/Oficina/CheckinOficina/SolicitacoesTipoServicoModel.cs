/*
 * A request with its service type, an optional originating request number, an optional exclusion
 * flag and reason, and the order's service type.
 */
using MelveLin.DTO.Models.Mobile;

namespace MelveLin.Oficina.CheckinOficina;

public class SolicitacoesTipoServicoModel
{
    public int NroSolicitacao { get; set; }

    public string Descricao { get; set; }

    public string TipoServico { get; set; }

    public int? NroSolicitacaoOrigem { get; set; }

    public int? IdVwbCorServico { get; set; }

    public char? Excluido { get; set; }

    public int? IdMotivoExclusao { get; set; }

    public string TipoServicoOs { get; set; }
}
