/*
 * Wraps a list of part requests together with a fixed status legend. The constructor always fills
 * LegendaStatus with ten entries for codes 0 to 9. Its private setter stops outside code from
 * replacing the list, but entries can still be added or changed. Solicitacoes starts null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class SolicitacoesCompraModel
    {
        public SolicitacoesCompraModel()
        {
            LegendaStatus = new List<string>
            {
                "0 = Aberto",
                "1 = Aguarda Confirmação Transf.",
                "2 = Aguarda Recebimento Transf.",
                "3 = Aguarda Recebimento Compra",
                "4 = Concluída",
                "5 = Item Recebido",
                "6 = Item Recebido Parcialmente",
                "7 = Item Requisitado",
                "8 = Item Devolvido Est.",
                "9 = Item Cancelado"
            };
        }

        public List<SolicitacaoPecaModel> Solicitacoes { get; set; }

        public List<string> LegendaStatus { get; private set; }
    }
}
