/*
 * Routes the read and save calls for each scheduled process through GerAgendamentoBaseModulo,
 * using fixed menu, button and panel strings to identify each process. Each process has a pair of
 * methods. The Obter method passes the shared menu value and that process's button string to
 * ObterAgendamentosMelveLin and returns the list unchanged. The Gravar method builds a
 * MelveLinGerAgendamentoMenuModel from the form name, menu, button and panel, and returns the
 * string from GravaAgendamentoMelveLin. Every process except visits and customer registration
 * reuses one module instance per service; those two create a new module on each call and also pass
 * a nullable force flag.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    /// <summary>
    /// Holds no state except the constants and one module instance, so a new process is added by
    /// creating a button/panel constant pair and two methods that follow the same pattern.
    /// </summary>
    public class RennotiaAgendaService
    {
        /// <summary>
        /// Every saved schedule gets this fully qualified type name as its Formulario, whatever the
        /// process. Changing it changes the value written for all processes at once.
        /// </summary>
        private const string FORMULARIO_NAMESPACE = "MelveLin.Application.Fabrica.RENNOTIA.Services.RennotiaAgendaProcessarService";
        /// <summary>
        /// Every read and save in the class passes this single menu value. Processes are told apart
        /// only by their button string, never by the menu.
        /// </summary>
        private const int MENU_INTEGRACOES = -233990;
        /// <summary>
        /// The same button constant goes to both ObterAgendamentosLead and
        /// GravarAgendaProcessoLeads. Renaming it in one place only would split the two, so a save
        /// would be stored under a key the read no longer asks for.
        /// </summary>
        private const string BOTAO_METODO_LEADS = "ExecutarAgendamentoDeLeads";
        /// <summary>
        /// Reaches the module only through the Panel property on a save. Reads never pass panel
        /// strings.
        /// </summary>
        private const string PANEL_MODEL_LEADS = "RennotiaParametroAgendamentoLeadsModel";
        /// <summary>
        /// Shared by ObterAgendamentosVisitas and GravarAgendaProcessoVisitas, which both create
        /// their own module instance instead of using the field.
        /// </summary>
        private const string BOTAO_METODO_VISITA = "ExecutarAgendamentoDeVisita";
        /// <summary>
        /// Besides visits, GravarAgendaProcessoCadastroClientes also uses this panel string, so
        /// editing it changes the Panel saved for both processes.
        /// </summary>
        private const string PANEL_MODEL_VISITA = "RennotiaParametroAgendamentoVisitasModel";
        /// <summary>
        /// Has no panel constant of its own in this class. Its save method takes
        /// PANEL_MODEL_VISITA.
        /// </summary>
        private const string BOTAO_METODO_CADASTRO_CLIENTE = "ExecutarAgendaCadastroCliente";
        private const string BOTAO_METODO_STATUS_OPORTUNIDADE = "ExecutarStatusOportunidade";
        private const string PANEL_MODEL_STATUS_OPORTUNIDADE = "RennotiaParametroAgendamentoStatusOportunidadeModel";
        /// <summary>
        /// The button strings don't always match the method names in their wording, so search for
        /// the constant itself, not the method name, when tracing a process.
        /// </summary>
        private const string BOTAO_METODO_ENVIO_OPORTUNIDADES = "ExecutarAgendaEnvioOport";
        private const string PANEL_MODEL_ENVIO_OPORTUNIDADES = "RennotiaParametroAgendamentoEnvioOportunidadesModel";
        private const string BOTAO_METODO_MOTVENDAPERDIDA = "ExecutarAgendaMotVendaPerdida";
        private const string PANEL_MODEL_MOTVENDAPERDIDA = "RennotiaParametroAgendamentoMotVendaPerdidaModel";
        private const string BOTAO_METODO_SITUACAOPROPOSTA = "ExecutarAgendaSituacaoProposta";
        private const string PANEL_MODEL_SITUACAOPROPOSTA = "RennotiaParametroAgendamentoSituacaoPropostaModel";
        private const string BOTAO_METODO_SEGMERCADO = "ExecutarAgendaSegMercado";
        private const string PANEL_MODEL_SEGMERCADO = "RennotiaParametroAgendamentoSegMercadoModel";
        private const string BOTAO_METODO_SEVERIDADE = "ExecutarAgendaSeveridade";
        private const string PANEL_MODEL_SEVERIDADE = "RennotiaParametroAgendamentoSeveridadeModel";
        private const string BOTAO_METODO_TIPOUSO = "ExecutarAgendaTipoUso";
        private const string PANEL_MODEL_TIPOUSO = "RennotiaParametroAgendamentoTipoUsoModel";
        private const string BOTAO_METODO_IMPLEMENTO = "ExecutarAgendaImplemento";
        private const string PANEL_MODEL_IMPLEMENTO = "RennotiaParametroAgendamentoImplementoModel";
        private const string BOTAO_METODO_PRODSERVICOS = "ExecutarAgendaProdServicos";
        private const string PANEL_MODEL_PRODSERVICOS = "RennotiaParametroAgendamentoProdServicosModel";
        private const string BOTAO_METODO_VEICULOCLIENTE = "ExecutarAgendaVeiculoCliente";
        private const string PANEL_MODEL_VEICULOCLIENTE = "RennotiaParametroAgendamentoVeiculoClienteModel";
        private const string BOTAO_METODO_OPERONIBUS = "ExecutarAgendaOperOnibus";
        private const string PANEL_MODEL_OPERONIBUS = "RennotiaParametroAgendamentoOperOnibusModel";
        private const string BOTAO_METODO_ALTVEICULAR = "ExecutarAgendaAltVeicular";
        private const string PANEL_MODEL_ALTVEICULAR = "RennotiaParametroAgendamentoAltVeicularModel";
        private const string BOTAO_METODO_APLICACAO = "ExecutarAgendaAplicacao";
        private const string PANEL_MODEL_APLICACAO = "RennotiaParametroAgendamentoAplicacaoModel";
        private const string BOTAO_METODO_ITENS_VEICULO = "ExecutarAgendaItensVeiculo";
        private const string PANEL_MODEL_ITENS_VEICULO = "RennotiaParametroAgendamentoItensVeiculoModel";
        private const string BOTAO_METODO_FUNCAO_CONTATO = "ExecutarAgendaFuncaoContato";
        private const string PANEL_MODEL_FUNCAO_CONTATO = "RennotiaParametroAgendamentoFuncaoContatoModel";
        private const string BOTAO_METODO_VENDA_PERDIDA = "ExecutarAgendaVendaPerdida";
        private const string PANEL_MODEL_VENDA_PERDIDA = "RennotiaParametroAgendamentoVendaPerdidaModel";
        /// <summary>
        /// The CIG and CIG-post processes have different button strings, so the module sees them as
        /// two separate processes with separate schedules.
        /// </summary>
        private const string BOTAO_METODO_APLICACAO_CIG = "ExecutarAplicacaoCig";
        private const string PANEL_MODEL_APLICACAO_CIG = "RennotiaParametroAgendamentoAplicacaoCigModel";
        /// <summary>
        /// Paired with PANEL_MODEL_APLICACAO_CIG_POST and used only by the two AplicacaoCigPost
        /// methods.
        /// </summary>
        private const string BOTAO_METODO_APLICACAO_CIG_POST = "ExecutarAplicacaoCigPost";
        private const string PANEL_MODEL_APLICACAO_CIG_POST = "RennotiaParametroAgendamentoAplicacaoCigPostModel";
        private const string BOTAO_METODO_PROPOSTA = "ExecutarAgendaProposta";
        private const string PANEL_MODEL_PROPOSTA = "RennotiaParametroAgendamentoPropostaModel";
        private const string BOTAO_METODO_PROPOSTA_VEICULO = "ExecutarAgendaPropVeiculo";
        private const string PANEL_MODEL_PROPOSTA_VEICULO = "RennotiaParametroAgendamentoPropostaVeiculoModel";
        /// <summary>
        /// Created once per service and reused by every process except visits and customer
        /// registration. Any state the module holds therefore carries over between calls on the
        /// same service instance.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo();

        /// <summary>
        /// T is only passed through as the type argument; this method never inspects it. Callers
        /// must use the same T that the schedule's parameters were saved with.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosLead<T>() where T : class
        {
            // Filters by menu and the leads button only. Form name and panel play no part in the
            // lookup.
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_LEADS);
        }

        /// <summary>
        /// Needs a parametrosAgendamento model built for the same T that ObterAgendamentosLead will
        /// later be called with.
        /// </summary>
        public string GravarAgendaProcessoLeads<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            // The four properties set here fully identify the process. Formulario and Menu are the
            // same for every process, while Botao and Panel vary.
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_LEADS,
                Panel = PANEL_MODEL_LEADS
            };

            // Calls the two-argument form with no force flag, unlike the visit and
            // customer-registration saves. The returned string is passed back without being
            // checked.
            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Creates a new module for each call instead of using agendamentoModulo, so nothing
        /// carries over from earlier calls on this service.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosVisitas<T>() where T : class
        {
            // Built from the visit button, so it returns only schedules that were saved under
            // BOTAO_METODO_VISITA.
            return new GerAgendamentoBaseModulo().ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_VISITA);
        }

        /// <summary>
        /// forcarAlteracaoDoMetodo is nullable and goes to the module unchanged. A null value is
        /// neither replaced nor checked here.
        /// </summary>
        public string GravarAgendaProcessoVisitas<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento, bool? forcarAlteracaoDoMetodo) where T : class
        {
            // Builds the menu model inline instead of in a local variable, but with the same four
            // properties: form name, menu, visit button and visit panel.
            return new GerAgendamentoBaseModulo().GravaAgendamentoMelveLin(parametrosAgendamento, new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_VISITA,
                Panel = PANEL_MODEL_VISITA
            }, forcarAlteracaoDoMetodo);
        }

        /// <summary>
        /// Like visits, reads through a fresh module for each call, keyed on
        /// BOTAO_METODO_CADASTRO_CLIENTE.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosCadastroClientes<T>() where T : class
        {
            return new GerAgendamentoBaseModulo().ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_CADASTRO_CLIENTE);
        }

        /// <summary>
        /// Takes the same nullable force flag as the visit save and hands it on unchanged.
        /// </summary>
        public string GravarAgendaProcessoCadastroClientes<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento, bool? forcarAlteracaoDoMetodo) where T : class
        {
            // Botao holds the customer-registration string while Panel holds PANEL_MODEL_VISITA.
            // The button is what the matching Obter method filters by.
            return new GerAgendamentoBaseModulo().GravaAgendamentoMelveLin(parametrosAgendamento, new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_CADASTRO_CLIENTE,
                Panel = PANEL_MODEL_VISITA
            }, forcarAlteracaoDoMetodo);
        }

        /// <summary>
        /// Uses the shared module, keyed on the status-of-opportunity button.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosStatusOportunidade<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_STATUS_OPORTUNIDADE);
        }

        /// <summary>
        /// Example of the values sent: Formulario is the processing service type name, Menu is
        /// -233990, Botao is "ExecutarStatusOportunidade" and Panel is
        /// "RennotiaParametroAgendamentoStatusOportunidadeModel".
        /// </summary>
        public string GravarAgendaProcessoStatusOportunidade<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_STATUS_OPORTUNIDADE,
                Panel = PANEL_MODEL_STATUS_OPORTUNIDADE
            };

            // Goes through the shared agendamentoModulo instance, so it runs on the same module
            // that ObterAgendamentosStatusOportunidade reads from.
            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads the opportunity-sending schedules under its own button string, separate from the
        /// status-of-opportunity schedules.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosEnvioOportunidades<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_ENVIO_OPORTUNIDADES);
        }

        /// <summary>
        /// Same pattern as the status save, with the opportunity-sending button and panel
        /// constants.
        /// </summary>
        public string GravarAgendaProcessoEnvioOportunidades<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_ENVIO_OPORTUNIDADES,
                Panel = PANEL_MODEL_ENVIO_OPORTUNIDADES
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Lost-sale-reason schedules are kept apart from VendaPerdida ones because the two use
        /// different button strings.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosMotVendaPerdida<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_MOTVENDAPERDIDA);
        }

        /// <summary>
        /// Uses the MOTVENDAPERDIDA constants, which are separate from the VENDA_PERDIDA pair
        /// further down.
        /// </summary>
        public string GravarAgendaProcessoMotVendaPerdida<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_MOTVENDAPERDIDA,
                Panel = PANEL_MODEL_MOTVENDAPERDIDA
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under BOTAO_METODO_SITUACAOPROPOSTA, which is different from the
        /// PROPOSTA and PROPOSTA_VEICULO buttons.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosSituacaoProposta<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_SITUACAOPROPOSTA);
        }

        /// <summary>
        /// Saves under the proposal-situation button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoSituacaoProposta<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_SITUACAOPROPOSTA,
                Panel = PANEL_MODEL_SITUACAOPROPOSTA
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under the market-segment button.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosSegMercado<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_SEGMERCADO);
        }

        /// <summary>
        /// Saves under the market-segment button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoSegMercado<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_SEGMERCADO,
                Panel = PANEL_MODEL_SEGMERCADO
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under BOTAO_METODO_SEVERIDADE.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosSeveridade<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_SEVERIDADE);
        }

        /// <summary>
        /// Example: the model sent has Botao "ExecutarAgendaSeveridade" and Panel
        /// "RennotiaParametroAgendamentoSeveridadeModel". Menu and Formulario are the shared
        /// values.
        /// </summary>
        public string GravarAgendaProcessoSeveridade<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_SEVERIDADE,
                Panel = PANEL_MODEL_SEVERIDADE
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under the usage-type button.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosTipoUso<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_TIPOUSO);
        }

        /// <summary>
        /// Saves under the usage-type button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoTipoUso<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_TIPOUSO,
                Panel = PANEL_MODEL_TIPOUSO
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under BOTAO_METODO_IMPLEMENTO.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosImplemento<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_IMPLEMENTO);
        }

        /// <summary>
        /// Saves under the implement button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoImplemento<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_IMPLEMENTO,
                Panel = PANEL_MODEL_IMPLEMENTO
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under the products-and-services button.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosProdServicos<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_PRODSERVICOS);
        }

        /// <summary>
        /// Saves under the products-and-services button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoProdServicos<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_PRODSERVICOS,
                Panel = PANEL_MODEL_PRODSERVICOS
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under the customer-vehicle button, which is separate from the
        /// vehicle-items and proposal-vehicle buttons.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosVeiculoCliente<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_VEICULOCLIENTE);
        }

        /// <summary>
        /// Saves under the customer-vehicle button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoVeiculoCliente<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_VEICULOCLIENTE,
                Panel = PANEL_MODEL_VEICULOCLIENTE
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under BOTAO_METODO_OPERONIBUS.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosOperOnibus<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_OPERONIBUS);
        }

        /// <summary>
        /// Saves under the OperOnibus button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoOperOnibus<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_OPERONIBUS,
                Panel = PANEL_MODEL_OPERONIBUS
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under BOTAO_METODO_ALTVEICULAR.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosAltVeicular<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_ALTVEICULAR);
        }

        /// <summary>
        /// Saves under the AltVeicular button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoAltVeicular<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_ALTVEICULAR,
                Panel = PANEL_MODEL_ALTVEICULAR
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under the plain application button, which is separate from both
        /// CIG buttons.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosAplicacao<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_APLICACAO);
        }

        /// <summary>
        /// Saves under the application button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoAplicacao<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_APLICACAO,
                Panel = PANEL_MODEL_APLICACAO
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under the vehicle-items button.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosItensVeiculo<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_ITENS_VEICULO);
        }

        /// <summary>
        /// Saves under the vehicle-items button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoItensVeiculo<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_ITENS_VEICULO,
                Panel = PANEL_MODEL_ITENS_VEICULO
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under the contact-role button.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosFuncaoContato<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_FUNCAO_CONTATO);
        }

        /// <summary>
        /// Saves under the contact-role button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoFuncaoContato<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_FUNCAO_CONTATO,
                Panel = PANEL_MODEL_FUNCAO_CONTATO
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under BOTAO_METODO_VENDA_PERDIDA, which is separate from the
        /// lost-sale-reason schedules.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosVendaPerdida<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_VENDA_PERDIDA);
        }

        /// <summary>
        /// Saves under the VENDA_PERDIDA button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoVendaPerdida<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_VENDA_PERDIDA,
                Panel = PANEL_MODEL_VENDA_PERDIDA
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads only schedules saved under the CIG button. CIG-post schedules are not included.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosAplicacaoCig<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_APLICACAO_CIG);
        }

        /// <summary>
        /// Saves under the CIG button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoAplicacaoCig<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_APLICACAO_CIG,
                Panel = PANEL_MODEL_APLICACAO_CIG
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads only schedules saved under the CIG-post button.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosAplicacaoCigPost<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_APLICACAO_CIG_POST);
        }

        /// <summary>
        /// Saves under the CIG-post button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoAplicacaoCigPost<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_APLICACAO_CIG_POST,
                Panel = PANEL_MODEL_APLICACAO_CIG_POST
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under the proposal button.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosProposta<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_PROPOSTA);
        }

        /// <summary>
        /// Saves under the proposal button and panel constants.
        /// </summary>
        public string GravarAgendaProcessoProposta<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_PROPOSTA,
                Panel = PANEL_MODEL_PROPOSTA
            };

            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }

        /// <summary>
        /// Reads schedules saved under the proposal-vehicle button. The button string is
        /// "ExecutarAgendaPropVeiculo", not the full method name.
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentosPropostaVeiculo<T>() where T : class
        {
            return agendamentoModulo.ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, BOTAO_METODO_PROPOSTA_VEICULO);
        }

        /// <summary>
        /// Saves under the proposal-vehicle button and panel constants. The panel string spells out
        /// PropostaVeiculo even though the button string shortens it.
        /// </summary>
        public string GravarAgendaProcessoPropostaVeiculo<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento) where T : class
        {
            var lAgendamentoMenu = new MelveLinGerAgendamentoMenuModel
            {
                Formulario = FORMULARIO_NAMESPACE,
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_PROPOSTA_VEICULO,
                Panel = PANEL_MODEL_PROPOSTA_VEICULO
            };

            // Goes through the shared module like most other saves, and passes the module's string
            // result back unchanged.
            return agendamentoModulo.GravaAgendamentoMelveLin(parametrosAgendamento, lAgendamentoMenu);
        }
    }
}
