/*
 * Saves and lists scheduled runs of the stock-analysis report. GravaAgendamento builds a schedule
 * record under a fixed menu id that names the report service class and its
 * AgendamentoGeraRelatorio method. It stores the filter parameters as JSON, along with the message
 * body, and then persists the record. Obter reads back the schedules registered under that same
 * menu id and method name.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Services.Agendamento
{
    public class AgendamentoAnaliseEstoqueService
    {
        /// <summary>
        /// Matches the full class name of AnaliseEstoqueRelatorioService, whose method is named by
        /// BOTAO_METODO.
        /// </summary>
        private const string FORMULARIO_NAMESPACE = "MelveLin.Veiculo.Services.AnaliseEstoqueRelatorioService";
        //Menu do Agendamento (ID_MENU)
        private const int MENU_INTEGRACOES = -93800;
        //Botão Do Agendamento (Nome do Método para agendamento!)
        private const string BOTAO_METODO = "AgendamentoGeraRelatorio";
        //Painel do Agendamento
        private const string PANEL_MODEL = "ParametrosConsultaAnaliseEstoque";

        private readonly GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo();

        public void GravaAgendamento(MelveLinGerAgendamentosModel<ParametrosConsultaAnaliseEstoque> parametros, bool forcaAlterar = false)
        {
            var agenda = new GerAgendamentoModel(parametros)
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO,
                Panel = PANEL_MODEL
            };

            agenda.SetConfiguracaoJson(parametros.ParametrosFiltro);
            agenda.SetCorpoMensagem(parametros.TextoParaCorpoDaMensagem);

            // The check runs only for an existing schedule (Contador set) when no overwrite is
            // forced. If the stored method name differs, an exception with code 208 carrying a
            // yes/no dialog is thrown and nothing is saved. Passing forcaAlterar true skips the
            // check.
            if (!forcaAlterar && parametros.Contador != null)
            {
                var botaoExistente = agendamentoModulo.ObterBotao(MENU_INTEGRACOES, (int)parametros.Contador);
                if (!string.IsNullOrEmpty(botaoExistente) && botaoExistente != BOTAO_METODO)
                {
                    var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?");
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogo);
                }
            }

            agendamentoModulo.GravaAgendamento(agenda);
        }

        public List<MelveLinGerAgendamentosModel<ParametrosAgendamentoConsultaAnaliseEstoque>> Obter()
        {
            // Filters by the same menu id and method name that GravaAgendamento writes.
            return agendamentoModulo.ObterAgendamentosMelveLin<ParametrosAgendamentoConsultaAnaliseEstoque>(MENU_INTEGRACOES, BOTAO_METODO);
        }
    }
}
