/*
 * Returns an alert text, a double Valor and a list of PecaServicoAgendaModel items; the list
 * starts null, not empty.
 */
using MelveLin.DTO.Models.Geral.RelFluxoAtendimentos;

namespace MelveLin.DTO.Models.Geral
{
    public class AtualizaPecaServicosAgendamentoResult
    {
        public string MensagemAlerta { get; set; }
        public double Valor { get; set; }
        public List<PecaServicoAgendaModel> ListaPecasServicos { get; set; }
    }
}
