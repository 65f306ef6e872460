/*
 * Turns a ScaAgendaParametroModel into a GerAgendamentoModel and saves it through one shared
 * GerAgendamentoBaseModulo instance, which also answers the lookups. Each of the four Agendar
 * methods takes the same steps in the same order. It builds the model, looks up existing entries
 * for the same menu, botao, Empresa and Revenda, copies the Contador of the first match, fills in
 * the JSON configuration and routing fields, then saves. The methods differ only in the Formulario
 * value they write: either this class's own FORMULARIO or the full name of another service class.
 * The string returned by the save is passed back unchanged.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Agendamento de parâmetros
    /// </summary>
    public class ScaAgendamentoParametroService : BaseModulo
    {
        // Constantes

        public const string FORMULARIO = "MelveLin.Application.Fabrica.Scania.Services.ScaAgendamentoParametroService";
        /// <summary>
        /// Every method in this class writes this same Panel value, whatever Formulario it sets.
        /// </summary>
        public const string PANEL = "ScaAgendaParametroModel";

        // Atributos e objetos 

        GerAgendamentoBaseModulo moduloAgendamento = new GerAgendamentoBaseModulo();


        // Métodos 

        /// <summary>
        /// Busca os agendamentos registrados para o botão e Menu            
        /// </summary>
        /// <returns>Retorna a lista de agendamentos encontrados</returns>
        public List<ScaAgendaParametroModel> BuscarAgendamento(int menu, string botao, int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The call is passed straight through. The Agendar methods pass no transaction, so
            // their lookups run with the default null.
            return moduloAgendamento.BuscarAgendamento(menu, botao, empresa, revenda, transaction);
        }

        /// <summary>
        /// Agendando proceso de Atualizar agenda
        /// </summary>
        /// <returns>Retorna msg de Erro</returns>
        public string AgendarAtualizacao(ScaAgendaParametroModel agendamento, int menu, string botao)
        {
            GerAgendamentoModel agendamentoAtualizarAgenda = new GerAgendamentoModel(agendamento);

            // The lookup uses the same menu and botao that are later written into the model's Menu
            // and Botao.
            var consultarExistAgenda = BuscarAgendamento(menu, botao, agendamento.Empresa, agendamento.Revenda);

            if (consultarExistAgenda.Count > 0)
            {
                // Only the first match is used, and any others are ignored. When nothing is found,
                // Contador keeps whatever value the constructor gave it.
                agendamentoAtualizarAgenda.Contador = consultarExistAgenda.First().Contador;
            }         

            // ParametrosFiltro becomes the stored configuration. This call is the only way the
            // caller's filter settings reach the saved entry.
            agendamentoAtualizarAgenda.SetConfiguracaoJson(agendamento.ParametrosFiltro);
            agendamentoAtualizarAgenda.Botao = botao;
            // Unlike the other three methods, this one tags the entry with this class's own name.
            agendamentoAtualizarAgenda.Formulario = FORMULARIO;
            agendamentoAtualizarAgenda.Panel = PANEL;
            agendamentoAtualizarAgenda.Menu = menu;

            // The string from GravaAgendamento is returned as is. Per the summary, it carries the
            // error message.
            return moduloAgendamento.GravaAgendamento(agendamentoAtualizarAgenda);
        }

        /// <summary>
        /// Faz  o agendamento da apuração do WHI
        /// </summary>
        public string AgendarApuracaoWHI(ScaAgendaParametroModel agendamento, int menu, string botao)
        {
            GerAgendamentoModel agendamentoAtualizarAgenda = new GerAgendamentoModel(agendamento);

            var consultarExistAgenda = BuscarAgendamento(menu, botao, agendamento.Empresa, agendamento.Revenda);

            if (consultarExistAgenda.Count > 0)
            {
                agendamentoAtualizarAgenda.Contador = consultarExistAgenda.First().Contador;
            }

            agendamentoAtualizarAgenda.SetConfiguracaoJson(agendamento.ParametrosFiltro);
            agendamentoAtualizarAgenda.Botao = botao;
            // Only this value differs from AgendarAtualizacao: the entry is tagged with the WHI
            // apuração service class name.
            agendamentoAtualizarAgenda.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoWhiApuracaoService";
            agendamentoAtualizarAgenda.Panel = PANEL;
            agendamentoAtualizarAgenda.Menu = menu;

            return moduloAgendamento.GravaAgendamento(agendamentoAtualizarAgenda);
        }

        /// <summary>
        /// Faz o agendamento de veículos do SCRM
        /// </summary>
        public string AgendarIntegracaoScrmVeiculos(ScaAgendaParametroModel agendamento, int menu, string botao)
        {
            GerAgendamentoModel agendamentoModel = new GerAgendamentoModel(agendamento);

            var consultarExistAgenda = BuscarAgendamento(menu, botao, agendamento.Empresa, agendamento.Revenda);

            if (consultarExistAgenda.Count > 0)
            {
                agendamentoModel.Contador = consultarExistAgenda.First().Contador;
            }

            agendamentoModel.SetConfiguracaoJson(agendamento.ParametrosFiltro);
            agendamentoModel.Botao = botao;
            // The steps are the same as above, but the entry is tagged with the SCRM vehicles
            // service class name.
            agendamentoModel.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoScrmVeiculosService";
            agendamentoModel.Panel = PANEL;
            agendamentoModel.Menu = menu;

            return moduloAgendamento.GravaAgendamento(agendamentoModel);
        }

		/// <summary>
		/// Faz o agendamento de clientes do SCRM
		/// </summary>
		public string AgendarIntegracaoScrmClientes(ScaAgendaParametroModel agendamento, int menu, string botao)
		{
			GerAgendamentoModel agendamentoModel = new GerAgendamentoModel(agendamento);

			var consultarExistAgenda = BuscarAgendamento(menu, botao, agendamento.Empresa, agendamento.Revenda);

			if (consultarExistAgenda.Count > 0)
			{
				agendamentoModel.Contador = consultarExistAgenda.First().Contador;
			}

			agendamentoModel.SetConfiguracaoJson(agendamento.ParametrosFiltro);
			agendamentoModel.Botao = botao;
			// The steps are the same again, but the entry is tagged with the SCRM clients service
			// class name.
			agendamentoModel.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoScrmClientesService";
			agendamentoModel.Panel = PANEL;
			agendamentoModel.Menu = menu;

			return moduloAgendamento.GravaAgendamento(agendamentoModel);
		}
    }
}
