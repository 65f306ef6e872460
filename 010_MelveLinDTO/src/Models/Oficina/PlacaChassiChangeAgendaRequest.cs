/*
 * Extends TestaAgendaRequest with four bool flags, an int, a string and a nullable int, none
 * validated. FamiliaSelRegistro stays null when no value is set.
 */
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;

namespace MelveLin.DTO.Models.Oficina
{
    public class PlacaChassiChangeAgendaRequest : TestaAgendaRequest
    {
        public bool JaMostrouRecall { get; set; }

        public int UltimoMenuChamado { get; set; }

        public bool AgendamentoAnterior { get; set; }

        public string PerguntaSimNaoValidaModelo { get; set; }

        public int? FamiliaSelRegistro { get; set; }

        public bool BotaoPpsRevisaoVisivel { get; set; }
        public bool BotaoConsultaRecallDrabetixVisivel { get; set; }

    }
}
