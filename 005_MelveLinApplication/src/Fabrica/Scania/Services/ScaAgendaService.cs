/*
 * Builds scheduling records for the Scania screens and saves them through one shared
 * GerAgendamentoBaseModulo, and lists saved schedules by button name. Each Grava method wraps its
 * screen model in a GerAgendamentoModel, passes the filter to SetConfiguracaoJson, stamps four
 * fixed values (Botao, Formulario, Menu, Panel) and returns whatever GravaAgendamento returns. The
 * cores run follows ExecutaCoresTESTE or ExecutaCoresENTRADA into PreparaProcessamento, then
 * ValidaParametrosCores, then ObterConfiguracaoAgendaArquivosCores, and finally logging and file
 * processing. The parametro field is shared state between these steps: PreparaProcessamento clears
 * it, ValidaParametrosCores fills it, and PreparaProcessamento then reads it for logging and
 * processing, so one instance runs one cores job at a time.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;

using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using System.Diagnostics;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Every collaborator is created inline when the service is constructed, with no injection, so
    /// each ScaAgendaService instance has its own module objects and its own parametro value.
    /// </summary>
    public class ScaAgendaService
    {
        /// <summary>
        /// Built with a null constructor argument. Every Grava method saves through this one
        /// object, and both list methods and the cores lookup read schedules through it.
        /// </summary>
        private readonly GerAgendamentoBaseModulo modulo = new(null);
        /// <summary>
        /// Used only by ValidaParametrosCores to load the file record whose id comes from the
        /// schedule filter.
        /// </summary>
        private readonly ScaArquivosCoresModulo moduloArquivo = new();
        /// <summary>
        /// Used on the cores path twice: first to validate the file against the parameters, then to
        /// run the processing itself once validation passes.
        /// </summary>
        private readonly ScaArquivosCoresService moduloArquivoCores = new();
        /// <summary>
        /// Writes the start log before processing and the error log on any failure in the cores
        /// path.
        /// </summary>
        private readonly ScaSislogService moduloScaSislog = new();
        public const int CodStatus428PreconditionRequired = 428;
        /// <summary>
        /// Each cores run replaces this value. PreparaProcessamento sets it to null,
        /// ValidaParametrosCores loads it from the schedule's company and dealer, and after that it
        /// is passed to logging and processing. It stays null in the catch block when the failure
        /// happens before it is loaded.
        /// </summary>
        private ScaParametroModel parametro { set; get; }

        /// <summary>
        /// Reads schedules by button name only, passing null for menu and counter, and wraps each
        /// one in a ScaAgendaModel in the same order. When nothing matches, the result is an empty
        /// list.
        /// </summary>
        public List<ScaAgendaModel> ObterAgendamentosArquivosCores(string arquivoBotao)
        {
            List<GerAgendamentoModel> ret = modulo.ObterAgendamentos(null, null, arquivoBotao);
            List<ScaAgendaModel> novoRet = new();
            foreach (GerAgendamentoModel item in ret)
            {
                ScaAgendaModel itemFormatado = new(item);
                novoRet.Add(itemFormatado);
            }
            return novoRet;
        }

        /// <summary>
        /// The only Grava method whose Botao comes from the caller instead of a fixed string. Its
        /// menu, -44804, is the one menu ObterConfiguracaoAgendaArquivosCores accepts, so schedules
        /// saved here are the ones the cores run can later load by menu and counter.
        /// </summary>
        public string GravaConfiguracao(ScaAgendaModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            // The four assignments below come after construction, so they replace any value the
            // constructor copied into Botao, Formulario, Menu or Panel.
            GerAgendamentoModel model = new(parametrosAgendamento);
            // On the cores path, ValidaParametrosCores later expects the loaded schedule's
            // ParametrosFiltro to be a ScaFiltroAgendaCoresModel with a non-zero Arquivo. A
            // schedule saved here without such a filter is accepted now and fails only when it is
            // executed.
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = parametrosAgendamento.Botao;
            // Names this class itself, which exposes ExecutaCoresTESTE and ExecutaCoresENTRADA.
            // Because it is a string literal, renaming the class does not update it.
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaAgendaService";
            model.Menu = -44804;
            model.Panel = "ScaAgendaModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Shows the pattern every integration method follows. Botao is "ExecutaIntegracao" plus
        /// the integration code, Formulario names ScaIntegracaoCoresService, and Menu and Panel are
        /// fixed per integration. The forcarAlteracaoDoMetodo argument is not read by this method
        /// or by any other Grava method.
        /// </summary>
        public string GravaConfiguracaoUrgscn(ScaAgendaUrgscnModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoUrgscn";
            // Botao and Formulario are plain strings, so the compiler never checks them against a
            // real type or member. Renaming the target service or its methods requires changing
            // these literals by hand.
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448331;
            model.Panel = "ScaArquivoUrgscnModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Built the same way as GravaConfiguracaoUrgscn. Only the concrete model type and the four
        /// stamped literals differ.
        /// </summary>
        public string GravaConfiguracaoRecpen(ScaAgendaRecpenModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoRecpen";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448773;
            model.Panel = "ScaArquivoRecpenModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same pattern. The integration code in Botao matches the one in the method name and in
        /// Panel.
        /// </summary>
        public string GravaConfiguracaoRecdsm(ScaAgendaRecdsmModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoRecdsm";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448333;
            model.Panel = "ScaArquivoRecdsmModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same integration pattern, with its own menu code and panel name.
        /// </summary>
        public string GravaConfiguracaoUrgexc(ScaAgendaUrgexcModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoUrgexc";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448711;
            model.Panel = "ScaArquivoUrgexcModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same pattern. The Urgr01 and Urgr02 methods differ only in Botao, Menu and Panel.
        /// </summary>
        public string GravaConfiguracaoUrgr01(ScaAgendaUrgr01Model parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoUrgr01";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448713;
            model.Panel = "ScaArquivoUrgr01Model";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoUrgr02(ScaAgendaUrgr02Model parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoUrgr02";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448712;
            model.Panel = "ScaArquivoUrgr02Model";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same integration pattern for the Recnvs code.
        /// </summary>
        public string GravaConfiguracaoRecnvs(ScaAgendaRecnvsModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoRecnvs";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448721;
            model.Panel = "ScaArquivoRecnvsModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoUrgnds(ScaAgendaUrgndsModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoUrgnds";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448771;
            model.Panel = "ScaArquivoUrgndsModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same integration pattern for the Recrtb code.
        /// </summary>
        public string GravaConfiguracaoRecrtb(ScaAgendaRecrtbModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoRecrtb";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448714;
            model.Panel = "ScaArquivoRecrtbModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoUrgdsm(ScaAgendaUrgdsmModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoUrgdsm";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448332;
            model.Panel = "ScaArquivoUrgdsmModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoUrgnot(ScaAgendaUrgnotModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoUrgnot";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448746;
            model.Panel = "ScaArquivoUrgnotModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoUrgped(ScaAgendaUrgpedModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoUrgped";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448772;
            model.Panel = "ScaArquivoUrgpedModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// The Env-prefixed methods from here on share the pattern and the target
        /// ScaIntegracaoCoresService. Each one still passes its own model type, whose
        /// ParametrosFiltro becomes the configuration.
        /// </summary>
        public string GravaConfiguracaoEnvgav(ScaAgendaEnvgavModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvgav";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448742;
            model.Panel = "ScaArquivoEnvgavModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvtmo(ScaAgendaEnvtmoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvtmo";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448722;
            model.Panel = "ScaArquivoEnvtmoModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvcat(ScaAgendaEnvcatModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvcat";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448741;
            model.Panel = "ScaArquivoEnvcatModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvesc(ScaAgendaEnvescModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvesc";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448776;
            model.Panel = "ScaArquivoEnvescModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvarp(ScaAgendaEnvarpModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvarp";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448774;
            model.Panel = "ScaArquivoEnvarpModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvped(ScaAgendaEnvpedModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvped";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448778;
            model.Panel = "ScaArquivoEnvpedModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoCancbo(ScaAgendaCancboModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoCancbo";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448775;
            model.Panel = "ScaArquivoCancboModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvatu(ScaAgendaEnvatuModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvatu";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448731;
            model.Panel = "ScaArquivoEnvatuModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvmod(ScaAgendaEnvmodModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvmod";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448751;
            model.Panel = "ScaArquivoEnvmodModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvgac(ScaAgendaEnvgacModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvgac";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448743;
            model.Panel = "ScaArquivoEnvgacModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnveae(ScaAgendaEnveaeModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnveae";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448779;
            model.Panel = "ScaArquivoEnveaeModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvgat(ScaAgendaEnvgatModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvgat";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448747;
            model.Panel = "ScaArquivoEnvgatModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Enveaj keeps its own Botao and menu, but the panel literal it stamps is the same as the
        /// one Enveae uses.
        /// </summary>
        public string GravaConfiguracaoEnveaj(ScaAgendaEnveajModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnveaj";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448726;
            model.Panel = "ScaArquivoEnveaeModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same integration pattern for the Envdcp code.
        /// </summary>
        public string GravaConfiguracaoEnvdcp(ScaAgendaEnvdcpModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvdcp";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448761;
            model.Panel = "ScaArquivoEnvdcpModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same integration pattern. The Envdsc menu literal is the same as the one Envdcp stamps.
        /// </summary>
        public string GravaConfiguracaoEnvdsc(ScaAgendaEnvdscModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvdsc";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448761;
            model.Panel = "ScaArquivoEnvdscModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvnat(ScaAgendaEnvnatModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvnat";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448744;
            model.Panel = "ScaArquivoEnvnatModel";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfiguracaoEnvnot(ScaAgendaEnvnotModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvnot";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448725;
            model.Panel = "ScaArquivoEnvnotModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same integration pattern, but the panel literal is the one GravaConfiguracaoEnvnot uses.
        /// </summary>
        public string GravaConfiguracaoEspped(ScaAgendaEsppedModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEspped";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448724;
            model.Panel = "ScaArquivoEnvnotModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Begins a pair that targets ScaIntegracaoDsmService instead of the cores service. Their
        /// Botao prefix is "ExecutaAgendamento" rather than "ExecutaIntegracao", and they have
        /// their own menu codes and panels.
        /// </summary>
        public string GravaConfiguracaoDsm(ScaAgendaDsmModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaAgendamentoDsm";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoDsmService";
            model.Menu = -44881;
            model.Panel = "ScaArquivoDsmModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Second of the Dsm pair. It differs from GravaConfiguracaoDsm only in model type, Botao,
        /// Menu and Panel.
        /// </summary>
        public string GravaConfiguracaoTslDsm(ScaAgendaTslDsmModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaAgendamentoTslDsm";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoDsmService";
            model.Menu = -44882;
            model.Panel = "ScaArquivoTslDsmModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Begins the report group. Every GravaConfigRelBi method stamps menu -44901, so menu alone
        /// cannot tell these schedules apart; Botao, Formulario and Panel carry the report
        /// identity, and each report names its own service and its own Result panel.
        /// </summary>
        public string GravaConfigRelBiAgeServicos(ScaAgendaRelBiModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiAgeServicos";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiAgeServicosService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiAgeServicosResult";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// The one report method that takes a ScaRelBiRecursoModel rather than a ScaAgenda model.
        /// Its shape is otherwise the same.
        /// </summary>
        public string GravaConfigRelBiRecurso(ScaRelBiRecursoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiRecurso";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiRecursoService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiRecursoResult";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Accepts the same ScaAgendaRelBiModel type as several other report methods. Which report
        /// is scheduled depends only on the literals stamped here.
        /// </summary>
        public string GravaConfigRelBiFatOficina(ScaAgendaRelBiModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiFatOficina";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiFatOficinaService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiFatOficinaResult";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfigRelBiRentabilidade(ScaAgendaRelBiModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiRentabilidade";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiRentabilidadeService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiRentabilidadeResult";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfigRelBiCheckList(ScaAgendaRelBiModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiCheckList";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiCheckListService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiCheckListResult";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Takes its own model type, so its ParametrosFiltro may carry fields the shared
        /// ScaAgendaRelBiModel does not have.
        /// </summary>
        public string GravaConfigRelBiLinhaProduto(ScaAgendaRelBiLinhaProdutoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiLinhaProduto";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiLinhaProdutoService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiLinhaProdutoResult";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfigRelBiInterrupcoes(ScaAgendaRelBiModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiInterrupcoes";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiInterrupcoesService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiInterrupcoesResult";
            return modulo.GravaAgendamento(model);
        }

        public string GravaConfigRelBiVendasPerdidas(ScaAgendaRelBiModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiVendasPerdidas";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiVendasPerdidasService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiVendasPerdidasResult";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same report pattern with a model type specific to this report.
        /// </summary>
        public string GravaConfigRelBiFluxoOficina(ScaAgendaRelBiFluxoOficinaModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiFluxoOficina";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiFluxoOficinaService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiFluxoOficinaResult";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Unlike the other report methods, this one takes no forcarAlteracaoDoMetodo parameter.
        /// Callers pass only the model.
        /// </summary>
        public string GravaConfigRelBiServicePack(ScaAgendaRelBiServicePackModel parametrosAgendamento)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiServicePack";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiServicePackService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiServicePackResult";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Back to the cores integration pattern, with ScaIntegracaoCoresService as the target and
        /// its own menu and panel.
        /// </summary>
        public string GravaConfiguracaoUrgnfv(ScaAgendaUrgnfvModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoUrgnfv";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448753;
            model.Panel = "ScaArquivoUrgnfvModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same integration pattern for the Recgar code.
        /// </summary>
        public string GravaConfiguracaoRecgar(ScaAgendaRecgarModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoRecgar";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448745;
            model.Panel = "ScaArquivoRecgarModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same integration pattern for the Envdse code.
        /// </summary>
        public string GravaConfiguracaoEnvdse(ScaAgendaEnvdseModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvdse";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448777;
            model.Panel = "ScaArquivoEnvdseModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Decides whether a cores job should run. It returns false to skip quietly when
        /// integration is off or the file is inactive, and false after writing an error log when
        /// file validation fails. It throws when the schedule cannot be loaded or its filter is
        /// missing or has no file id. The out record is assigned first, and since out writes
        /// straight into the caller's variable, PreparaProcessamento's catch still sees Menu and
        /// Contador when a later step throws.
        /// </summary>
        private bool ValidaParametrosCores(int menu, int contador, out ScaDadosArquivoCoresModel dadosArquivoCores)
        {
            dadosArquivoCores = new ScaDadosArquivoCoresModel
            {
                Menu = menu,
                Contador = contador
            };

            ScaArquivosCoresModel scaArquivoCores = new();
            // Throws for any menu other than -44804 and for a counter with no schedule. These
            // exceptions are not caught in this method.
            ScaAgendaModel agendaDados = ObterConfiguracaoAgendaArquivosCores(menu, contador);

            // Loads the parameter record for the schedule's company and dealer and keeps it in the
            // field. PreparaProcessamento then passes that same record to the start log and to
            // processing.
            parametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = agendaDados.Empresa,
                Revenda = agendaDados.Revenda
            });

            // Compares a char flag with 'S'. Any other value, lowercase 's' included, skips the
            // job without writing a log.
            if(parametro.UtilizaIntegracaoCores != 'S')
                return false;

            // The as cast yields null both when no filter was saved and when the filter is of
            // another type. Both cases end in the same exception.
            var agenda = agendaDados.ParametrosFiltro as ScaFiltroAgendaCoresModel;
            if (agenda == null)
                throw new BeltaroException($"Filtro não informado na Agenda.Configuracao: menu: {menu}, contador: {contador}");

            // The filter's own company and dealer are overwritten with the schedule's values, so
            // the filter matches the schedule it was loaded from.
            agenda.Empresa = agendaDados.Empresa;
            agenda.Revenda = agendaDados.Revenda;

            // A file id of 0 is treated as not set.
            if (agenda.Arquivo == 0)
                throw new BeltaroException($"Filtro.Arquivo não informado na Agenda.Configuracao: menu: {menu}, contador: {contador}");
            scaArquivoCores = moduloArquivo.ConsultarArquivo(agenda.Arquivo);
            dadosArquivoCores.Empresa = agendaDados.Empresa;
            dadosArquivoCores.Revenda = agendaDados.Revenda;
            // From this point on, the out record carries company, dealer and the file data, which
            // the logs and processing in PreparaProcessamento rely on.
            dadosArquivoCores.DadosArquivo = scaArquivoCores;

            // An inactive file returns false before validation runs, so the job is skipped without
            // an error log.
            if (dadosArquivoCores.DadosArquivo.Ativo != 'S')
                return false;

            // Validation failures are logged here and turned into false rather than rethrown. They
            // therefore never reach PreparaProcessamento's catch, which keeps the same failure
            // from being logged twice.
            try
            {
                moduloArquivoCores.ValidaParametros(scaArquivoCores, parametro);
            }
            catch (Exception e)
            {
                moduloScaSislog.GravaLogCoresErro(dadosArquivoCores, parametro, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when validation passes and processing completes without throwing. It
        /// returns false when the job is skipped. Any exception that escapes validation or
        /// processing is logged with the job's identifiers and rethrown to the caller.
        /// </summary>
        private bool PreparaProcessamento(int menu, int contador)
        {
            // This empty record is replaced by the out assignment as soon as ValidaParametrosCores
            // starts. If the lookup then throws, the catch works with that partly filled record.
            ScaDadosArquivoCoresModel dadosArquivoCores = new();
            // Clearing the field first keeps a parameter record from an earlier run on this
            // instance out of this run's error log.
            parametro = null;

            try
            {
                if (ValidaParametrosCores(menu, contador, out dadosArquivoCores))
                {
                    // The start log is written before processing. If processing then throws, both
                    // a start entry and an error entry exist for the job.
                    moduloScaSislog.GravaLogCores(dadosArquivoCores, parametro);
                    moduloArquivoCores.ProcessaArquivoCores(dadosArquivoCores, parametro);
                    return true;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                // A failure can happen before the validation fills the data record, so company and
                // dealer are taken from the parameter record when validation has loaded it, and menu
                // and counter from the arguments. This way the error log always names the job that
                // failed.
                if (parametro != null)
                {
                    dadosArquivoCores.Empresa = parametro.Empresa;
                    dadosArquivoCores.Revenda = parametro.Revenda;
                }
                dadosArquivoCores.Menu = menu;
                dadosArquivoCores.Contador = contador;

                moduloScaSislog.GravaLogCoresErro(dadosArquivoCores, parametro, ex);
                // A bare rethrow keeps the original stack trace for the caller after the error has
                // been logged.
                throw;
            }
        }

        public string GravaConfiguracaoEnvgla(ScaAgendaEnvglaModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExecutaIntegracaoEnvgla";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaIntegracaoCoresService";
            model.Menu = -448727;
            model.Panel = "ScaArquivoEnvglaModel";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Delegates straight to PreparaProcessamento. Its result and behavior are the same as
        /// ExecutaCoresENTRADA for the same menu and counter.
        /// </summary>
        public bool ExecutaCoresTESTE(int menu, int contador)
        {
            return PreparaProcessamento(menu, contador);
        }

        /// <summary>
        /// Same call as ExecutaCoresTESTE. Nothing in this class tells the two entry points apart.
        /// </summary>
        public bool ExecutaCoresENTRADA(int menu, int contador)
        {
            return PreparaProcessamento(menu, contador);
        }

        /// <summary>
        /// Loads the one schedule a cores run needs by menu and counter. Only menu -44804 is
        /// accepted, and a null or empty result raises the same counter error. When the module
        /// returns several schedules, only the first is used.
        /// </summary>
        private ScaAgendaModel ObterConfiguracaoAgendaArquivosCores(int menu, int contador)
        {
            //Garantir que somente esses menus possam levantar os parametros do agendamento
            if (menu != -44804)
                throw new BeltaroException("Método disponível somente para Scania-Cores", $"Menu inválido: {menu}", new StackTrace(true));

            // This lookup is by menu and counter. The list methods instead pass null for both and
            // filter by button name.
            List<GerAgendamentoModel> agendamentos = modulo.ObterAgendamentos(menu, contador);

            if (agendamentos == null)
                throw new BeltaroException("Contador indisponível para Agendamento de Scania-Cores", $"Contador inválido: {contador}", new StackTrace(true));
            if (agendamentos.Count == 0)
                throw new BeltaroException("Contador indisponível para Agendamento de Scania-Cores", $"Contador inválido: {contador}", new StackTrace(true));

            // Wrapping the stored schedule in ScaAgendaModel is what makes ParametrosFiltro,
            // Empresa and Revenda available to ValidaParametrosCores.
            return new ScaAgendaModel(agendamentos[0]);

        }

        /// <summary>
        /// Another report under menu -44901, placed apart from the rest of the group, with its own
        /// model type, service and Result panel.
        /// </summary>
        public string GravaConfigRelBiFatClientes(ScaAgendaRelBiFatClientesModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraRelBiFatClientes";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaRelBiFatClientesService";
            model.Menu = -44901;
            model.Panel = "ScaRelBiFatClientesResult";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same query as ObterAgendamentosArquivosCores, but each schedule is wrapped in
        /// ScaPesquisaNpsModel instead. An empty match gives an empty list.
        /// </summary>
        public List<ScaPesquisaNpsModel> ObterAgendamentosNps(string arquivoBotao)
        {
            List<GerAgendamentoModel> ret = modulo.ObterAgendamentos(null, null, arquivoBotao);
            List<ScaPesquisaNpsModel> novoRet = new();
            foreach (GerAgendamentoModel item in ret)
            {
                ScaPesquisaNpsModel itemFormatado = new(item);
                novoRet.Add(itemFormatado);
            }
            return novoRet;
        }

        /// <summary>
        /// The three NPS methods all target ScaPesquisaNpsService and the ScaPesquisaNpsResult
        /// panel. They differ only in Botao and menu code, and none of them takes the
        /// forcarAlteracaoDoMetodo flag.
        /// </summary>
        public string GravaConfiguracaoNpsOwnerFeedbackVendas(ScaPesquisaNpsModel parametrosAgendamento)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraArquivoCsvOfVendas";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaPesquisaNpsService";
            model.Menu = -449031;
            model.Panel = "ScaPesquisaNpsResult";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Same NPS pattern with its own button and menu code. The shared panel means the panel
        /// value alone cannot tell the three NPS schedules apart.
        /// </summary>
        public string GravaConfiguracaoNpsOwnerFeedbackServicos(ScaPesquisaNpsModel parametrosAgendamento)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraArquivoCsvOfServicos";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaPesquisaNpsService";
            model.Menu = -449032;
            model.Panel = "ScaPesquisaNpsResult";
            return modulo.GravaAgendamento(model);
        }

        /// <summary>
        /// Last NPS variant, with the same model type and target as the other two. Only its Botao
        /// and menu code differ.
        /// </summary>
        public string GravaConfiguracaoNpsDriverFeedback(ScaPesquisaNpsModel parametrosAgendamento)
        {
            GerAgendamentoModel model = new(parametrosAgendamento);
            model.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            model.Botao = "ExeGeraArquivoCsvDf";
            model.Formulario = "MelveLin.Application.Fabrica.Scania.Services.ScaPesquisaNpsService";
            model.Menu = -449033;
            model.Panel = "ScaPesquisaNpsResult";
            return modulo.GravaAgendamento(model);
        }
    }
}
