/*
 * Bundles three lists of part items, service items and per-item errors, each created empty so
 * callers can add to them or serialize them without null checks.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class ResultPecaServicoInsereNaSelecaoModel
    {
        public List<OfiPecaSolicitadaModel> PecasItens { get; set; } = new List<OfiPecaSolicitadaModel>();
        public List<ManutencaoAtendimentoServicosItem> ServicosItens { get; set; } = new List<ManutencaoAtendimentoServicosItem>();
        public List<RespostaErrosItensModel> Erros { get; set; } = new List<RespostaErrosItensModel>();
    }
}
