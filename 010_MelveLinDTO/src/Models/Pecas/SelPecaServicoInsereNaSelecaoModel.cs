/*
 * Input counterpart of the insert result, holding lists of part insert requests and service items
 * that stay null until assigned. RespostaErrosItensModel pairs an item code with a message and an
 * error number.
 */
using MelveLin.DTO.Results.Oficina.Atendimento;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaServicoInsereNaSelecaoModel
    {
        public List<SelPecaPaiInsereNaSelecaoModel> PecasItens { get; set; }
        public List<ManutencaoAtendimentoServicosItem> ServicosItens { get; set; }
    }

    public class RespostaErrosItensModel
    {
        public string ItemCodigo { get; set; }
        public string Mensagem { get; set; }
        public int Erro { get; set; }
    }
}
