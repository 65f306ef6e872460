/*
 * Turns a titles report request into a call to the report integrator, serves the filter screen's
 * pick lists, and runs the report on a schedule with the result sent by e-mail.
 * ImprimeRelatorioTitulos first runs ValidaParamentros, which reports every problem by throwing.
 * Only after that does CriarParametroRelatorio flatten the nested filter groups into
 * comma-terminated code lists and "S"/"N" flags. CriarParametroIntegrador then wraps them into the
 * "ImprimirRelTitulos" command for BeltaroAutoIntegradorRequestModulo.GerarRelatorio. Pick lists
 * come either from enums paged in memory or from SQL run through SQLPaginacao. The scheduling
 * methods share one GerAgendamentoBaseModulo and the MENU/BOTAO/FORMULARIO/PANEL constants, so
 * saved, listed and executed schedules all point at this report.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Financeiro.Titulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Relatorios;
using MelveLin.DTO.Models.Relatorios.Titulos;
using MelveLin.DTO.Requests.Financeiro.Titulo;
using MelveLin.DTO.Requests.BeltaroAutoIntegrador;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using MelveLin.Utils.FENLEMEXComponentes;
using MimeKit;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.Financeiro.Modulo
{
    /// <summary>
    /// Report module that also implements the scheduler contract, so the generic scheduling code
    /// can save, list and execute titles-report schedules through it.
    /// </summary>
    public class TitulosParametrosRelatorioModulo : BaseModulo, IAutoshopGerAgendamentoModulo
    {
        /// <summary>
        /// Created with its default constructor in each module instance, independent of the
        /// dbContext passed to the second constructor.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo();
        
        /// <summary>
        /// MENU is used when saving a schedule and again when listing schedules, so the two only
        /// match while this single constant is shared.
        /// </summary>
        private const int MENU = -101008;
        private const string BOTAO = "ExecutarAgendamento";
        /// <summary>
        /// A literal equal to this class's full name; renaming or moving the class does not update
        /// it.
        /// </summary>
        private const string FORMULARIO = "MelveLin.Application.Financeiro.Modulo.TitulosParametrosRelatorioModulo";
        private const string PANEL = "RelTitulosRequestModel";
        
        /// <summary>
        /// Starts the flat parameter model with the header fields: processing date as today in
        /// fixed yyyy-MM-dd form, the user's LOGIN looked up from the numeric id, and
        /// AguardaImpressao set to true. Each filter group is then copied in by its converter, and
        /// the result is wrapped by CriarParametroIntegrador.
        /// </summary>
        private RelatorioBeltaroAutoIntegradorParametrosModel CriarParametroRelatorio(RelTitulosRequestModel request)
        {
            var relatorio = new ImprimirRelTitulosServicoParametrosModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                DataProcessamento = DateTime.Now.ToString("yyyy-MM-dd"),
                LoginUsuario = ConsultaNomeUsuário(request.Usuario),
                AguardaImpressao = true

            };

            // When Filtros is null only the header fields are sent. Through
            // ImprimeRelatorioTitulos this cannot happen, because ValidaParamentros throws first
            // when FiltroDatas.Data is missing.
            if(request.Filtros != null)
            {
                // Each converter mutates and returns the same instance it was given, and leaves
                // every field untouched when its group is null. The order of these calls does not
                // matter, because they write disjoint fields.
                relatorio = ConverterData(relatorio, request.Filtros.FiltroDatas);
                relatorio = ConverterGeral(relatorio, request.Filtros.FiltroGerais);
                relatorio = ConverterCliente(relatorio,request.Filtros.FiltroRevendasClientess);
                relatorio = ConverterOpcao(relatorio,request.Filtros.FiltroOpcoes);
                relatorio = ConverterAdicional(relatorio,request.Filtros.FiltroValoresAdicionais);

                // Sort and break lists are shifted by one and end with a comma, for example enum
                // values [0, 2] become "1,3,". The lists in ConverterGeral are sent unshifted. A
                // null or empty list leaves the field unset rather than sending an empty string.
                if (request.Filtros.ListaOrdenacao != null && request.Filtros.ListaOrdenacao.Any())
                    relatorio.ListaOrdenacao = string.Join(",", request.Filtros.ListaOrdenacao.Select(item => (int)item + 1).ToArray()) + ",";

                if (request.Filtros.ListaQuebraTotalizacaoResumo != null && request.Filtros.ListaQuebraTotalizacaoResumo.Any())
                    relatorio.ListaQuebraTotalizacaoResumo = string.Join(",", request.Filtros.ListaQuebraTotalizacaoResumo.Select(item => (int)item + 1).ToArray()) + ",";
            }

            return CriarParametroIntegrador(relatorio);
        }

        /// <summary>
        /// Reads the LOGIN of the given user id with a bound :usuario parameter, using the module's
        /// DbContext, which comes from whichever constructor created the instance.
        /// </summary>
        private string ConsultaNomeUsuário(int usuario)
        {
            string query = @"SELECT gu.LOGIN 
                        FROM GER_USUARIO gu
                        WHERE gu.USUARIO = :usuario ";
            return DbContext.ObterScalar<string>(query, new { usuario });
        }
/// <summary>
/// Copies the date filters. The three "consider in period" flags are always written as "S" or "N"
/// when the group exists, so the report gets an explicit value. TipoData is sent only when chosen.
/// Each date range is sent only when both of its ends are present.
/// </summary>
private static ImprimirRelTitulosServicoParametrosModel ConverterData(ImprimirRelTitulosServicoParametrosModel relatorio, FiltrosDatasRelTitulosModel data)
        {
            if (data != null)
            {
                if (data.TipoData.HasValue)
                    relatorio.TipoData = (int)data.TipoData;

                relatorio.ConsValorPagoPeriodo = data.ConsiderarValorPagoNoPeriodo ? "S" : "N";
                relatorio.ConsValorDevolvidoBancoPeriodo = data.ConsiderarValorDevolvidoNoPeriodo ? "S" : "N";
                relatorio.ConsValorDevolvidoClientePeriodo = data.ConsiderarValorDevolucaoNoPeriodo ? "S" : "N";

                if (data.Data != null)
                {
                    // The nested checks mean that a range with only a start or only an end is
                    // dropped entirely. For example, DataIncio set with DataFim null leaves both
                    // DataEmissaoInicio and DataEmissaoFim unset.
                    if (data.Data.DataIncio.HasValue)
                        if (data.Data.DataFim.HasValue)
                        {
                            // ToShortDateString follows the current thread culture, so these dates
                            // are not in the fixed yyyy-MM-dd form used for DataProcessamento.
                            relatorio.DataEmissaoInicio = data.Data.DataIncio.Value.ToShortDateString();
                            relatorio.DataEmissaoFim = data.Data.DataFim.Value.ToShortDateString();
                        }
                }
                if (data.DataOperacao != null)
                {
                    if (data.DataOperacao.DataIncio.HasValue)
                        if (data.DataOperacao.DataFim.HasValue)
                        {
                            relatorio.DataOperacaoIni = data.DataOperacao.DataIncio.Value.ToShortDateString();
                            relatorio.DataOperacaoFim = data.DataOperacao.DataFim.Value.ToShortDateString();
                        }
                }
                if (data.DataVencimento != null)
                {
                    if (data.DataVencimento.DataIncio.HasValue)
                        if (data.DataVencimento.DataFim.HasValue)
                        {
                            relatorio.DataVencimentoInicio = data.DataVencimento.DataIncio.Value.ToShortDateString();
                            relatorio.DataVencimentoFim = data.DataVencimento.DataFim.Value.ToShortDateString();
                        }
                }
                if (data.DataPagamento != null)
                {
                    if (data.DataPagamento.DataIncio.HasValue)
                        if (data.DataPagamento.DataFim.HasValue)
                        {
                            relatorio.DataPagamentoIni = data.DataPagamento.DataIncio.Value.ToShortDateString();
                            relatorio.DataPagamentoFim = data.DataPagamento.DataFim.Value.ToShortDateString();
                        }
                }

                if (data.DataDevolucaoBanco != null)
                {
                    if (data.DataDevolucaoBanco.DataIncio.HasValue)
                        if (data.DataDevolucaoBanco.DataFim.HasValue)
                        {
                            relatorio.DataDevolucaoBancoIni = data.DataDevolucaoBanco.DataIncio.Value.ToShortDateString();
                            relatorio.DataDevolucaoBancoFim = data.DataDevolucaoBanco.DataFim.Value.ToShortDateString();
                        }
                }
                if (data.DataDevolucaoCliente != null)
                {
                    if (data.DataDevolucaoCliente.DataIncio.HasValue)
                        if (data.DataDevolucaoCliente.DataFim.HasValue)
                        {
                            relatorio.DataDevolucaoClienteIni = data.DataDevolucaoCliente.DataIncio.Value.ToShortDateString();
                            relatorio.DataDevolucaoClienteFim = data.DataDevolucaoCliente.DataFim.Value.ToShortDateString();
                        }
                }
            }

            return relatorio;
        }

        /// <summary>
        /// Copies the general filters as comma-terminated lists. Enum lists are cast to their
        /// integer values, for example Situacao [1, 3] becomes "1,3,". Lists of plain values are
        /// joined as they are. Null or empty lists leave their field null.
        /// </summary>
        private static ImprimirRelTitulosServicoParametrosModel ConverterGeral(ImprimirRelTitulosServicoParametrosModel relatorio, FiltrosGeraisRelTitulosModel data)
        {
            if (data != null)
            {
                if (data.ControleBancarios != null && data.ControleBancarios.Any())
                    relatorio.ControleBancario = string.Join(",", data.ControleBancarios.Select(item => (int)item).ToArray()) + ",";


                if (data.Situacao != null && data.Situacao.Any())
                    relatorio.Situacao = string.Join(",", data.Situacao.Select(item => (int)item).ToArray()) + ",";
                if (data.TipoTitulo != null && data.TipoTitulo.Any())
                    relatorio.TipoTitulo = string.Join(",", data.TipoTitulo.Select(item => (int)item).ToArray()) + ",";

                if (data.TipoCobranca != null && data.TipoCobranca.Any())
                    relatorio.TipoCobranca = string.Join(",", data.TipoCobranca.Select(item => (int)item).ToArray()) + ",";
                if (data.Departamento != null && data.Departamento.Any())
                    relatorio.Departamento = string.Join(",", data.Departamento) + ",";

                if (data.Usuario != null && data.Usuario.Any())
                    relatorio.ListaUsuario = string.Join(",", data.Usuario) + ",";

                if (data.Origem != null && data.Origem.Any())
                    relatorio.Origem = string.Join(",", data.Origem) + ",";

                if (data.ContaContabil != null && data.ContaContabil.Any())
                    relatorio.ContaContabil = string.Join(",", data.ContaContabil) + ",";

                if (data.Bancos != null && data.Bancos.Any())
                    relatorio.Banco = string.Join(",", data.Bancos) + ",";

                if (data.MotivoDevolucaoCheque != null && data.MotivoDevolucaoCheque.Any())
                    relatorio.MotivoDevolucaoCheque = string.Join(",", data.MotivoDevolucaoCheque) + ",";

                // Written whenever the group exists, as the enum's integer value in text, so a
                // default enum value is still sent.
                relatorio.StatusBanco = ((int)data.StatusBancosEnum).ToString();
            }
            return relatorio;
        }

        /// <summary>
        /// Same comma-terminated join as ConverterGeral for the dealer and customer selections; an
        /// empty or null list sends nothing for that field.
        /// </summary>
        private static ImprimirRelTitulosServicoParametrosModel ConverterCliente(ImprimirRelTitulosServicoParametrosModel relatorio, FiltrosRevendasClientesRelTitulosModel data)
        {
            if (data != null)
            {
                if (data.Revenda != null && data.Revenda.Any())
                    relatorio.ListaRevenda = string.Join(",", data.Revenda) + ",";

                if (data.RevendaOrigem != null && data.RevendaOrigem.Any())
                    relatorio.RevendaOrigem = string.Join(",", data.RevendaOrigem) + ",";

                if (data.CategoriaCliente != null && data.CategoriaCliente.Any())
                    relatorio.CategoriaCliente = string.Join(",", data.CategoriaCliente) + ",";

                if (data.Clientes != null && data.Clientes.Any())
                    relatorio.Clientes = string.Join(",", data.Clientes) + ",";
            }
            return relatorio;
        }

        /// <summary>
        /// Copies the print options. The two cash-box lists are joined with a trailing comma, and
        /// their balance dates are formatted by culture and sent only when set. Every boolean
        /// becomes "S" or "N", and OpcaoImprimir is sent as its enum integer.
        /// </summary>
        private static ImprimirRelTitulosServicoParametrosModel ConverterOpcao(ImprimirRelTitulosServicoParametrosModel relatorio, FiltroOpcoesRelTitulosModel data)
        {
            if (data != null)
            {
                if (data.Caixas1 != null && data.Caixas1.Any())
                    relatorio.Caixas1 = string.Join(",", data.Caixas1.Select(item => item).ToArray()) + ",";
                    
                if (data.Caixas2 != null && data.Caixas2.Any())
                    relatorio.Caixas2 = string.Join(",", data.Caixas2.Select(item => item).ToArray()) + ",";


                if (data.DataSaldoCaixa1.HasValue)
                    relatorio.DataSaldoCaixa1 = data.DataSaldoCaixa1.Value.ToShortDateString();

                if (data.DataSaldoCaixa2.HasValue)
                    relatorio.DataSaldoCaixa2 = data.DataSaldoCaixa2.Value.ToShortDateString();

                relatorio.ImprimirAlteracoesTitulo = data.ImprimirAlteracoesTitulo ? "S" : "N";
                relatorio.ImprimirAutorizacaoCredital = data.ImprimirAutorizacaoCredial ? "S" : "N";
                relatorio.ImprimirCampoNossoNumero = data.ImprimirCampoNossoNumero ? "S" : "N";
                relatorio.ImprimirCampoNSU = data.ImprimirCampoNSU ? "S" : "N";
                relatorio.ImprimirCondicaoPagamento = data.ImprimirCondicaoPagamento ? "S" : "N";
                relatorio.ImprimirDadosCliente = data.ImprimirDadosCliente ? "S" : "N";
                relatorio.ImprimirHistoricoTitulo = data.ImprimirHistoricoTitulo ? "S" : "N";
                relatorio.ImprimirLinhaEmBranco = data.ImprimirLinhaEmBranco ? "S" : "N";
                relatorio.ImprimirMesmaPaginaResumoTitulos = data.ImprimirMesmaPaginaResumoTitulos ? "S" : "N";
                relatorio.ImprimirSaldoCaixas = data.ImprimirSaldoCaixas ? "S" : "N";
                relatorio.ImrimirNotasOrigem = data.ImrimirNotasOrigem ? "S" : "N";
                relatorio.ListarApenasTitulosAutorizados = data.ListarApenasTitulosAutorizados ? "S" : "N";
                relatorio.OrdenarPrimeiroPorRevenda = data.OrdenarPrimeiroPorRevenda ? "S" : "N";
                relatorio.ListarInformacoesTitulo = data.ListarInformacoesTitulo ? "S" : "N";
                relatorio.ListarParametrosGeracao = data.ListarParametrosGeracao ? "S" : "N";
                relatorio.ListarPrevisao = data.ListarPrevisao ? "S" : "N";
                relatorio.OpcaoImprimir = (int)data.OpcaoImprimir;
            }

            return relatorio;
        }

        /// <summary>
        /// ImprimirValoresAdicionais and the origin are always written when the group exists. The
        /// four per-payment flags are written only when ConsiderarNoPagamentoTitulo is present;
        /// otherwise they stay unset rather than "N".
        /// </summary>
        private static ImprimirRelTitulosServicoParametrosModel ConverterAdicional(ImprimirRelTitulosServicoParametrosModel relatorio, FiltroValoresAdicionaisRelTitulosModel data)
        {
            if (data != null)
            {
                relatorio.ImprimirValoresAdicionais = data.ImprimirValoresAdicionais ? "S" : "N";
                relatorio.ValoresAdicionaisOrigem = (int)data.ValoresAdicionaisOrigem;

                if (data.ConsiderarNoPagamentoTitulo != null)
                {
                   relatorio.ContirbuicaoNoPgtoTitulo = data.ConsiderarNoPagamentoTitulo.Contibuicao ? "S" : "N";
                   relatorio.HoldBackNoPgtoTitulo = data.ConsiderarNoPagamentoTitulo.HoldBack ? "S" : "N";
                   relatorio.FlowPlanNoPgtoTitulo  = data.ConsiderarNoPagamentoTitulo.FloorPlan ? "S" : "N";
                   relatorio.BonusNoPgtoTitulo = data.ConsiderarNoPagamentoTitulo.Bonus ? "S" : "N";
                }
            }
            return relatorio;
        }

        /// <summary>
        /// Copies each prepared field one by one into the model sent to the integrator. A field
        /// added to the parameter model reaches the report only once it is also assigned here.
        /// </summary>
        private static RelatorioBeltaroAutoIntegradorParametrosModel CriarParametroIntegrador(ImprimirRelTitulosServicoParametrosModel pParametros)
        {
            var parametros = new ImprimirRelTitulosServicoModel
            {
                Empresa = pParametros.Empresa,
                Revenda = pParametros.Revenda,
                LoginUsuario = pParametros.LoginUsuario,
                DataProcessamento = pParametros.DataProcessamento,
                Situacao = pParametros.Situacao,
                TipoTitulo = pParametros.TipoTitulo,
                DataEmissaoInicio = pParametros.DataEmissaoInicio,
                DataEmissaoFim = pParametros.DataEmissaoFim,
                TipoData = pParametros.TipoData,
                DataVencimentoInicio = pParametros.DataVencimentoInicio,
                DataVencimentoFim = pParametros.DataVencimentoFim,
                DataPagamentoIni = pParametros.DataPagamentoIni,
                DataPagamentoFim = pParametros.DataPagamentoFim,
                ConsValorPagoPeriodo = pParametros.ConsValorPagoPeriodo,
                TipoCobranca = pParametros.TipoCobranca,
                Banco = pParametros.Banco,
                StatusBanco = pParametros.StatusBanco,
                Origem = pParametros.Origem,
                Departamento = pParametros.Departamento,
                DataDevolucaoClienteIni = pParametros.DataDevolucaoClienteIni,
                DataDevolucaoClienteFim = pParametros.DataDevolucaoClienteFim,
                ConsValorDevolvidoClientePeriodo = pParametros.ConsValorDevolvidoClientePeriodo,
                DataDevolucaoBancoIni = pParametros.DataDevolucaoBancoIni,
                DataDevolucaoBancoFim = pParametros.DataDevolucaoBancoFim,
                ConsValorDevolvidoBancoPeriodo = pParametros.ConsValorDevolvidoBancoPeriodo,
                MotivoDevolucaoCheque = pParametros.MotivoDevolucaoCheque,
                ListaUsuario = pParametros.ListaUsuario,
                ControleBancario = pParametros.ControleBancario,
                DataOperacaoIni = pParametros.DataOperacaoIni,
                DataOperacaoFim = pParametros.DataOperacaoFim,
                ContaContabil = pParametros.ContaContabil,
                RevendaOrigem = pParametros.RevendaOrigem,
                CategoriaCliente = pParametros.CategoriaCliente,
                Clientes = pParametros.Clientes,
                ListaRevenda = pParametros.ListaRevenda,
                ListaOrdenacao = pParametros.ListaOrdenacao,
                ListaQuebraTotalizacaoResumo = pParametros.ListaQuebraTotalizacaoResumo,
                ListarPrevisao = pParametros.ListarPrevisao,
                ImprimirDadosCliente = pParametros.ImprimirDadosCliente,
                ListarApenasTitulosAutorizados = pParametros.ListarApenasTitulosAutorizados,
                OrdenarPrimeiroPorRevenda = pParametros.OrdenarPrimeiroPorRevenda,
                ListarParametrosGeracao = pParametros.ListarParametrosGeracao,
                ImprimirCampoNossoNumero = pParametros.ImprimirCampoNossoNumero,
                ImrimirNotasOrigem = pParametros.ImrimirNotasOrigem,
                ImprimirHistoricoTitulo = pParametros.ImprimirHistoricoTitulo,
                ListarInformacoesTitulo = pParametros.ListarInformacoesTitulo,
                ImprimirCampoNSU = pParametros.ImprimirCampoNSU,
                ImprimirLinhaEmBranco = pParametros.ImprimirLinhaEmBranco,
                ImprimirAutorizacaoCredital = pParametros.ImprimirAutorizacaoCredital,
                ImprimirAlteracoesTitulo = pParametros.ImprimirAlteracoesTitulo,
                ImprimirCondicaoPagamento = pParametros.ImprimirCondicaoPagamento,
                ImprimirSaldoCaixas = pParametros.ImprimirSaldoCaixas,
                ImprimirMesmaPaginaResumoTitulos = pParametros.ImprimirMesmaPaginaResumoTitulos,
                Caixas1 = pParametros.Caixas1,
                Caixas2 = pParametros.Caixas2,
                DataSaldoCaixa1 = pParametros.DataSaldoCaixa1,
                DataSaldoCaixa2 =  pParametros.DataSaldoCaixa2,
                OpcaoImprimir = pParametros.OpcaoImprimir,
                ImprimirValoresAdicionais = pParametros.ImprimirValoresAdicionais,
                ValoresAdicionaisOrigem = pParametros.ValoresAdicionaisOrigem,
                ContirbuicaoNoPgtoTitulo = pParametros.ContirbuicaoNoPgtoTitulo,
                HoldBackNoPgtoTitulo = pParametros.HoldBackNoPgtoTitulo,
                FlowPlanNoPgtoTitulo = pParametros.FlowPlanNoPgtoTitulo,
                BonusNoPgtoTitulo = pParametros.BonusNoPgtoTitulo
            };

            // The whole parameter model is also handed to the command's constructor. Relatorio
            // selects the report "ImprimirRelTitulos", and Parametros carries the copied values.
            var cmd = new RelatorioBeltaroAutoIntegradorParametrosModel(pParametros)
            {
                Relatorio = "ImprimirRelTitulos",
                Parametros = parametros
            };

            return cmd;
        }

        /// <summary>
        /// Default construction uses the base module's own context. Either way, the SQLPaginacao,
        /// GerRevendaModulo and scheduler helpers used below are created with their default
        /// constructors.
        /// </summary>
        public TitulosParametrosRelatorioModulo() : base() { }

        /// <summary>
        /// Supplies the context that DbContext uses in ConsultaNomeUsuário.
        /// </summary>
        public TitulosParametrosRelatorioModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Builds the list from the enum's options, replaces any sort the caller asked for with
        /// description ascending, then pages and filters the list in memory through ListaPaginacao.
        /// </summary>
        public SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterControleBancario(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            var dados = EnumExtension.ObterOpcoesSelectDeEnum<RelTitulosControleBancarioEnum>().ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao });
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = "descricao", Ordem = "ASC" };
            return ListaPaginacao.PaginarLista<SelRegistroListaFixaModel, SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio>(dados, request);
        }

        /// <summary>
        /// Same in-memory enum listing as ObterControleBancario; the caller's ordering is always
        /// replaced by description ascending.
        /// </summary>
        public SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterSituacao(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            var dados = EnumExtension.ObterOpcoesSelectDeEnum<RelTitulosSitucaoEnum>().ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao });
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = "descricao", Ordem = "ASC" };
            return ListaPaginacao.PaginarLista<SelRegistroListaFixaModel, SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio>(dados, request);
        }

        /// <summary>
        /// Same in-memory enum listing, forced to sort by description.
        /// </summary>
        public SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterTipoTitulo(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            var dados = EnumExtension.ObterOpcoesSelectDeEnum<RelTitulosTipoTituloEnum>().ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao });
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = "descricao", Ordem = "ASC" };
            return ListaPaginacao.PaginarLista<SelRegistroListaFixaModel, SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio>(dados, request);
        }

        /// <summary>
        /// Same in-memory enum listing, forced to sort by description.
        /// </summary>
        public SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterTipoCobranca(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            var dados = EnumExtension.ObterOpcoesSelectDeEnum<RelTitulosTipoCobrancaEnum>().ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao });
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = "descricao", Ordem = "ASC" };
            return ListaPaginacao.PaginarLista<SelRegistroListaFixaModel, SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio>(dados, request);
        }

        /// <summary>
        /// Departments of one company and dealer, bound through the :Empresa and :Revenda
        /// placeholders and sorted by name.
        /// </summary>
        public SQLPaginacaoResultado<TituloRelatorioDepartamentosResponseModel> ObterDepartamentos(SQLPaginacaoRequest<TituloRelatorioDepartamentosFilterRequestModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel> request)
        {
            var query = @"SELECT gd.DEPARTAMENTO as Departamento,
                                  gd.NOME as Nome
                            FROM GER_DEPARTAMENTO gd
                            WHERE gd.EMPRESA = :Empresa and gd.REVENDA = :Revenda ";
            return new SQLPaginacao().SQLPaginationExecute<TituloRelatorioDepartamentosFilterRequestModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel, TituloRelatorioDepartamentosResponseModel>(request, query, true, "gd.NOME");
        }

        /// <summary>
        /// Lists users whose id is zero or higher, so negative ids never appear, and sorts them by
        /// login.
        /// </summary>
        public SQLPaginacaoResultado<TituloRelatorioUsuarioResponseModel> ObterUsuarios(SQLPaginacaoRequest<TituloRelatorioUsuarioFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            var query = @"SELECT gu.USUARIO as Usuario, 
                                  gu.LOGIN as Login
                            FROM GER_USUARIO gu
                            WHERE gu.USUARIO >= 0 ";
            return new SQLPaginacao().SQLPaginationExecute<TituloRelatorioUsuarioFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio, TituloRelatorioUsuarioResponseModel>(request, query, true, "gu.LOGIN");
        }

        /// <summary>
        /// Origins of one company and dealer, sorted by origin code rather than by description.
        /// </summary>
        public SQLPaginacaoResultado<TituloRelatorioOrigemResponseModel> ObterOrigem(SQLPaginacaoRequest<TituloRelatorioOrigemFilterModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel> request)
        {
            var query = @"SELECT fo.ORIGEM as Origem, 
                                  fo.DES_ORIGEM as Descricao
                            FROM FIN_ORIGEM fo
                            WHERE fo.EMPRESA = :Empresa AND 
                                  fo.REVENDA = :Revenda ";
            return new SQLPaginacao().SQLPaginationExecute<TituloRelatorioOrigemFilterModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel, TituloRelatorioOrigemResponseModel>(request, query, true, "fo.ORIGEM");
        }

        /// <summary>
        /// Lists origins that are not marked inactive for queries, where a null flag counts as 'N'.
        /// The dealer must either use accounting, or have a usage row with type 'P' when
        /// :TituloTipo is 'CP' and 'R' for any other value. The origin also needs a cross-reference
        /// row of that title type in either FIN_REFCRUZADA or GER_REFERENCIA_FATOS. When
        /// DadosAdicionais.Cadastro is true, a GER_REFERENCIA_FATOS row only counts if it allows
        /// manual inclusion. DadosAdicionais must not be null, since Cadastro is read while
        /// building the string.
        /// </summary>
        public SQLPaginacaoResultado<TituloOrigemReferenciaCruzadaResponseModel> ObterOrigemReferenciaCruzada(SQLPaginacaoRequest<TituloOrigemReferenciaCruzadaFilterModel, TituloOrigemReferenciaCruzadaDadosAdicionaisModel> request)
        {
            var query = @" SELECT 
	                            O.ORIGEM Origem
	                            ,O.DES_ORIGEM Descricao
	                            ,O.SOLICITA_APROVACAO_ORIGEM SolicitaAprovacaoOrigem
                            FROM FIN_ORIGEM O
	                            INNER JOIN GER_REVENDA R ON R.EMPRESA = O.EMPRESA AND R.REVENDA = O.REVENDA
                            WHERE O.EMPRESA = :Empresa
	                            AND O.REVENDA = :Revenda
	                            AND COALESCE( O.INATIVO_CONSULTAS, 'N' ) = 'N'
	                            AND (
			                            COALESCE( R.NAO_USA_CONTABILIDADE, 'N' ) = 'N'
			                            OR	-- O OR sempre vai verificar NAO_USA_CONTABILIDADE = 'S', pois NULL e 'N' já foi testado na condição acima 
			                            EXISTS ( SELECT 1 FROM FIN_UTILIZACAO_ORIGEM C 
					                             WHERE C.EMPRESA = O.EMPRESA 
						                            AND C.REVENDA = O.REVENDA 
						                            AND C.ORIGEM = O.ORIGEM 
						                            AND C.UTILIZACAO = CASE WHEN 'CP' = :TituloTipo THEN 'P' ELSE 'R' END )
		                            )
	                            AND ( 
			                            EXISTS ( SELECT 1 FROM FIN_REFCRUZADA C 
					                             WHERE C.EMPRESA = O.EMPRESA 
						                            AND C.REVENDA = O.REVENDA 
						                            AND C.ORIGEM = O.ORIGEM 
						                            AND C.TIPO = :TituloTipo )
			                            OR
			                            EXISTS ( SELECT 1 FROM GER_REFERENCIA_FATOS C 
					                             WHERE C.EMPRESA = O.EMPRESA 
						                            AND C.REVENDA = O.REVENDA 
						                            AND C.ORIGEM = O.ORIGEM 
                                                    " +
                                                    (request.DadosAdicionais.Cadastro ? "AND C.PERMITE_INCLUSAO_MANUAL = 'S'" : "") +
						                            @"
						                            AND C.TIPO_TITULO = :TituloTipo )
		                            ) ";
            return new SQLPaginacao().SQLPaginationExecute<TituloOrigemReferenciaCruzadaFilterModel, TituloOrigemReferenciaCruzadaDadosAdicionaisModel, TituloOrigemReferenciaCruzadaResponseModel>(request, query, true, "O.DES_ORIGEM");
        }

        /// <summary>
        /// The empresa/revenda condition comes from CNPUtils for the selected Filiais. DISTINCT
        /// runs inside a subquery aliased B, and the page is sorted by B.Descricao. This call
        /// passes false, like ObterCategoriaCliente, and both queries end without an open WHERE
        /// clause; every call in this file that passes true ends inside one.
        /// </summary>
        public SQLPaginacaoResultado<TituloRelatorioBancoResponseModel> ObterBanco(SQLPaginacaoRequest<TituloRelatorioBancoFilterModel, TituloRelatioBancoDadosAdicionaisModel> request)
        {
            var query = @"SELECT B.Banco, B.Descricao
                            FROM (
                                SELECT DISTINCT
	                                fb.BANCO as Banco,
	                                fb.DES_BANCO as Descricao
                                FROM FIN_BANCO fb 
                                WHERE " + CNPUtils.SQLEmpresaRevendaCNPUtils(request?.DadosAdicionais?.Filiais, "fb.EMPRESA", "fb.REVENDA") + " ";
            var bancoStatus = request?.DadosAdicionais?.BancoStatus;
            // Only Ativo or Inativo add a filter; a null status or any other value lists banks of
            // both states. The text spliced into the SQL is only ever "S" or "N".
            if (bancoStatus.HasValue && (bancoStatus == StatusAtivoInativoTodos.Ativo || bancoStatus == StatusAtivoInativoTodos.Inativo))
            {
                var _BancoAtivo = request?.DadosAdicionais?.BancoStatus == StatusAtivoInativoTodos.Ativo ? "S" : "N";
                query += @" AND fb.BANCO_ATIVO = '" + _BancoAtivo + @"' ";
            }
            // Closes the subquery, so it must come after the optional status filter has been
            // appended.
            query += @") B ";
            return new SQLPaginacao().SQLPaginationExecute<TituloRelatorioBancoFilterModel, TituloRelatioBancoDadosAdicionaisModel, TituloRelatorioBancoResponseModel>(request, query, false, "B.Descricao");
        }

        /// <summary>
        /// Cheque return reasons of one company and dealer, sorted by description.
        /// </summary>
        public SQLPaginacaoResultado<TituloRelatorioMotivoResponseModel> ObterMotivoDevolucaoCheque(SQLPaginacaoRequest<TituloRelatorioMotivoFilterModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel> request)
        {
            var query = @"SELECT
	                        gm.MOTIVO as Motivo,
	                        gm.DES_MOTIVO as Descricao
                        FROM GER_MOTIVO gm 
                        WHERE gm.EMPRESA = :Empresa AND gm.REVENDA  = :Revenda ";
            return new SQLPaginacao().SQLPaginationExecute<TituloRelatorioMotivoFilterModel, TituloRelatorioEmpresaRevendaDadosAdicionaisModel, TituloRelatorioMotivoResponseModel>(request, query, true, "gm.DES_MOTIVO");
        }

        /// <summary>
        /// Lists dealers of every company with a code above zero, sorted by company, dealer and
        /// trade name.
        /// </summary>
        public SQLPaginacaoResultado<TitutoRelatorioRevendaResponseModel> ObterRevendaOrigem(SQLPaginacaoRequest<TitutoRelatorioRevendaFilterModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            var query = @"SELECT
	                        gr.REVENDA as Revenda,
	                        gr.EMPRESA as Empresa,
	                        gr.NOME_FANTASIA as NomeFantasia
                        FROM GER_REVENDA gr 
                        WHERE gr.EMPRESA > 0 ";
            return new SQLPaginacao().SQLPaginationExecute<TitutoRelatorioRevendaFilterModel, SQLPaginacaoDadosAdicionaisVazio, TitutoRelatorioRevendaResponseModel>(request, query, true, "gr.EMPRESA, gr.REVENDA, gr.NOME_FANTASIA");
        }

        /// <summary>
        /// Lists every customer category with no WHERE clause, sorted by description.
        /// </summary>
        public SQLPaginacaoResultado<TitutoRelatorioCategoriaClienteResponseModel> ObterCategoriaCliente(SQLPaginacaoRequest<TitutoRelatorioCategoriaClienteFilterModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            var query = @"SELECT
	                        fcc.CATEGORIA as Categoria,
	                        fcc.DES_CATEGORIA_CLIENTE as Descricao
                        FROM FAT_CATEGORIA_CLIENTE fcc ";
            return new SQLPaginacao().SQLPaginationExecute<TitutoRelatorioCategoriaClienteFilterModel, SQLPaginacaoDadosAdicionaisVazio, TitutoRelatorioCategoriaClienteResponseModel>(request, query, false, "fcc.DES_CATEGORIA_CLIENTE");
        }

        /// <summary>
        /// Returned whole rather than paged, and ordered by code rather than description, unlike
        /// the enum lists above. The values chosen from it come back in ListaOrdenacao and are
        /// shifted by one in CriarParametroRelatorio.
        /// </summary>
        public List<SelRegistroListaFixaModel> ObterOrdenacao()
        {
            return EnumExtension.ObterOpcoesSelectDeEnum<RelTitulosOrdenacaoEnum>().ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao })
                                                                                  .OrderBy(x => x.codigo)
                                                                                  .ToList();
        }

        /// <summary>
        /// Unpaged list of break and summary options, ordered by code; the selected values are
        /// likewise shifted by one when sent.
        /// </summary>
        public List<SelRegistroListaFixaModel> ObterQuebraTotalizacaoResumo()
        {
            return EnumExtension.ObterOpcoesSelectDeEnum<RelTitulosQuebraTotalizacaoResumoEnum>().ConvertAll(x => new SelRegistroListaFixaModel { codigo = x.Valor, descricao = x.Descricao })
                                                                                                .OrderBy(x => x.codigo)
                                                                                                .ToList();
        }

        /// <summary>
        /// Validation reports failures by throwing BeltaroParametrosRequestInvalidos, so a bad
        /// request reaches the caller as an exception before any parameters are built or the
        /// integrator is called.
        /// </summary>
        public RelatorioBeltaroAutoIntegradorResponseModel ImprimeRelatorioTitulos(RelTitulosRequestModel request)
        {
            if(!ValidaParamentros(request))
                return null;

            return BeltaroAutoIntegradorRequestModulo.GerarRelatorio(CriarParametroRelatorio(request)); 
        }

        /// <summary>
        /// Saves the schedule under this report's menu, button, form and panel constants; the
        /// returned string is whatever the shared scheduler reports.
        /// </summary>
        public string GravaConfiguracaoAgendamento<T>(AutshopGerAgendamentosModel<T> parametrosAgendamento) where T : class 
        {
            return agendamentoModulo.GravaAgendamentoAutoshop(parametrosAgendamento, new AutshopGerAgendamentoMenuModel { 
                                                                                        Menu = MENU, 
                                                                                        Botao = BOTAO, 
                                                                                        Formulario = FORMULARIO, 
                                                                                        Panel = PANEL
                                                                                    });
        }

        /// <summary>
        /// Replaces any additional data from the caller with one built from MENU, so the list only
        /// ever contains this report's schedules.
        /// </summary>
        public SQLPaginacaoResultado<AutshopGerAgendamentosModel<T>> ObterAgendamentosPaginado<T>(SQLPaginacaoRequest<FiltroAgendamentosAutoshopModel, ObterAgendamentosAutoshopModel> request) where T : class
        {
            request.DadosAdicionais = new ObterAgendamentosAutoshopModel(MENU);

            return agendamentoModulo.ObterAgendamentosAutoshop<T>(request);
        }

        /// <summary>
        /// Loads the stored schedule identified by menu and contador, with its filters typed as
        /// RelTitulosRequestModel. It then runs the same validation and print path as an
        /// interactive request and mails the file. A validation or e-mail exception stops the run,
        /// so the success text is returned only when both steps finished.
        /// </summary>
        public string ExecutarAgendamento(int menu, int contador)
        {
            var agenda = agendamentoModulo.ObterAgendamentosAutoshop<RelTitulosRequestModel>(menu, contador);

            var dados = ImprimeRelatorioTitulos(agenda.ParametrosFiltro);

            EnviaEmail(agenda, dados);

            return "Processo executado com sucesso!";
        }

        /// <summary>
        /// With no destination address, nothing is sent and a message string is returned instead of
        /// an exception. When CorpoNoAssunto is 'S', the body text is also used as the subject;
        /// otherwise the fixed title is used. The generated file goes as an attachment under its
        /// own name.
        /// </summary>
        public string EnviaEmail(AutshopGerAgendamentosModel<RelTitulosRequestModel> agenda, RelatorioBeltaroAutoIntegradorResponseModel dados)
        {
            if (!string.IsNullOrEmpty(agenda.EmailDestino))
            {
                var gerRevendaModulo = new GerRevendaModulo();

                var assunto = agenda.CorpoNoAssunto == 'S' ? agenda.TextoParaCorpoDaMensagem : "Relatório de Títulos";
                var resultado = gerRevendaModulo.EnviaEmail(
                        agenda.Empresa,
                        agenda.Revenda,
                        agenda.EmailDestino,
                        assunto,
                        agenda.TextoParaCorpoDaMensagem,
                        dados.NomeArquivo,
                        false,
                        dados.Arquivo,
                        new ContentType("pdf", "pdf")
                    );

                    // Success is read from the returned text, which must contain both the
                    // destination address and "Email enviado". For example, a reply naming the
                    // address but without that phrase still throws, carrying the reply and the
                    // body text.
                    if (!resultado.Contains(agenda.EmailDestino) || !resultado.Contains("Email enviado"))
                        throw new BeltaroException("Falha ao enviar o e-mail", resultado, parametrosRequest: agenda.TextoParaCorpoDaMensagem);

                    return resultado;
            }
            else
                return "Email não configurado.";
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws. The main date range is
        /// mandatory and must not end before it starts. A dealer blocking configuration, when one
        /// exists, first checks the time window and then supplies the day limit for every range
        /// checked below. Without a configuration the limit stays 0, which makes
        /// ValidaQtdeDiasPermitidos return false, so the calls below that skip the bloqueio != null
        /// guard behave the same. The method either throws or returns true.
        /// </summary>
        public bool ValidaParamentros(RelTitulosRequestModel request)
        {
            // Filtros, FiltroDatas, Data and both of its ends must all be present; any missing
            // piece gives the same message.
            if (request?.Filtros?.FiltroDatas?.Data == null || request?.Filtros?.FiltroDatas?.Data?.DataIncio == null || request?.Filtros?.FiltroDatas?.Data?.DataFim == null)
                throw new BeltaroParametrosRequestInvalidos("Informe a Data Inicial e Data Final");

            if (request?.Filtros.FiltroDatas.Data.DataFim < request?.Filtros.FiltroDatas.Data.DataIncio)
                throw new BeltaroParametrosRequestInvalidos("Data Final não pode ser menor que a Data Inicial");

            var bloqueio = new GerRevendaModulo().ConsultaBloqueioRelatorio(request.Empresa,request.Revenda);
            var qtdeDiasPermitidos = 0;

            if(bloqueio != null)
            {
                ValidaHorario(bloqueio);
                qtdeDiasPermitidos = bloqueio.QtdeDiasPermitidos;
            }

            if(bloqueio != null && ValidaQtdeDiasPermitidos(qtdeDiasPermitidos, request.Filtros.FiltroDatas.Data))
                throw new BeltaroParametrosRequestInvalidos("Intervalo entre Data Inicial e Data Final excede o intervalo permitido.");

            if (request.Filtros.FiltroDatas.DataVencimento != null)
            {
                // A lifted comparison with a null end is false, so a range with a missing end
                // passes this check, and the span check skips it too.
                if (request.Filtros.FiltroDatas.DataVencimento.DataFim < request.Filtros.FiltroDatas.DataVencimento.DataIncio)
                    throw new BeltaroParametrosRequestInvalidos("Data de Vencimento Final não pode ser menor que a Data de Vencimento Inicial");


            }

            if (bloqueio != null && ValidaQtdeDiasPermitidos(qtdeDiasPermitidos,request.Filtros.FiltroDatas.DataVencimento))
                throw new BeltaroParametrosRequestInvalidos("Intervalo entre Data de Vencimento Inicial e Final excede o intervalo permitido.");

            // When paid values are limited to the period, the payment range object is required,
            // but its ends are not checked here. With a missing end, both the order check and the
            // span check pass.
            if(request.Filtros.FiltroDatas.ConsiderarValorPagoNoPeriodo)
            {
                if (request?.Filtros.FiltroDatas.DataPagamento == null)
                    throw new BeltaroParametrosRequestInvalidos("Informe a Data de Pagamento");

                if (request.Filtros.FiltroDatas.DataPagamento.DataFim < request.Filtros.FiltroDatas.DataPagamento.DataIncio)
                    throw new BeltaroParametrosRequestInvalidos("Data de Pagamento Final não pode ser menor que a Data de Pagemento Inicial");

                if(ValidaQtdeDiasPermitidos(qtdeDiasPermitidos,request.Filtros.FiltroDatas.DataPagamento))
                    throw new BeltaroParametrosRequestInvalidos("Intervalo entre Data de Pagamento Inicial e Final excedem o intervalo permitido.");
            }

            // The operation range is optional; it is checked only when present and when both ends
            // are set.
            if (request.Filtros.FiltroDatas.DataOperacao != null && request.Filtros.FiltroDatas.DataOperacao.DataFim < request.Filtros.FiltroDatas.DataOperacao.DataIncio)
                throw new BeltaroParametrosRequestInvalidos("Data de Operação Final não pode ser menor que a Data de Operação Inicial");

            if(ValidaQtdeDiasPermitidos(qtdeDiasPermitidos,request.Filtros.FiltroDatas.DataOperacao))
                throw new BeltaroParametrosRequestInvalidos("Intervalo entre Data de Operacao Inicial e Final excedem o intervalo permitido.");

            // This flag makes the customer-return range mandatory, and its order and span are then
            // checked like the payment range.
            if (request.Filtros.FiltroDatas.ConsiderarValorDevolvidoNoPeriodo)
            {
                if (request.Filtros.FiltroDatas.DataDevolucaoCliente == null)
                    throw new BeltaroParametrosRequestInvalidos("Informe a Data de Devolução Cliente");

                if (request.Filtros.FiltroDatas.DataDevolucaoCliente.DataFim < request.Filtros.FiltroDatas.DataDevolucaoCliente.DataIncio)
                    throw new BeltaroParametrosRequestInvalidos("Data de Devolução Cliente Final não pode ser menor que a Data de Devolução Cliente Inicial");

                if(ValidaQtdeDiasPermitidos(qtdeDiasPermitidos,request.Filtros.FiltroDatas.DataDevolucaoCliente))
                    throw new BeltaroParametrosRequestInvalidos("Intervalo entre Data de Devolução Cliente Inicial e Final excedem o intervalo permitido.");
            }

            if (request.Filtros.FiltroDatas.DataDevolucaoBanco != null && request.Filtros.FiltroDatas.DataDevolucaoBanco.DataFim < request.Filtros.FiltroDatas.DataDevolucaoBanco.DataIncio)
                throw new BeltaroParametrosRequestInvalidos("Data de Devolução Banco Final não pode ser menor que a Data de Devolução Banco Inicial");

            if(ValidaQtdeDiasPermitidos(qtdeDiasPermitidos, request.Filtros.FiltroDatas.DataDevolucaoBanco))
                throw new BeltaroParametrosRequestInvalidos("Intervalo entre Data de Devolução Banco Inicial e Final excedem o intervalo permitido.");

            // Printing cash-box balances needs the first balance date; DataSaldoCaixa2 is not
            // required.
            if (request.Filtros.FiltroOpcoes != null && request.Filtros.FiltroOpcoes.ImprimirSaldoCaixas)
            {
                if (request.Filtros.FiltroOpcoes.DataSaldoCaixa1 == null)
                    throw new BeltaroParametrosRequestInvalidos("Informe a Data de Saldo do Caixa");
            }
            return true;
        }

        /// <summary>
        /// A DateTime.MinValue in either bound turns the check off. Only whole hours are compared,
        /// with both ends inclusive. For example, a block from 12:30 to 13:10 still rejects a
        /// request at 13:59, because 12 &lt;= 13 and 13 &gt;= 13.
        /// </summary>
        private static void ValidaHorario(RelTitulosConfiguracaoBloqueio config)
        {
            if (config.HorarioBloqueioInicio != DateTime.MinValue && config.HorarioBloqueioFim != DateTime.MinValue)
                if (config.HorarioBloqueioInicio.Hour <= DateTime.Now.Hour && config.HorarioBloqueioFim.Hour >= DateTime.Now.Hour)
                    throw new BeltaroParametrosRequestInvalidos("Relatorio emitido dentro do horário de bloqueio configurado.");
        }

        /// <summary>
        /// Returns true when the range is too long. A limit of 0, a null range or a missing end
        /// returns false, so any of these means no restriction. TotalDays counts fractions of a
        /// day, so with a limit of 30 a range from the 1st to the 31st of a month spans 30 days and
        /// passes, while ending on the next day's midnight gives 31 and fails.
        /// </summary>
        private static bool ValidaQtdeDiasPermitidos(int diasPermitidos, DataPeriodoInicioFimModel dataModel){
            if(diasPermitidos != 0 && dataModel != null )
                if(dataModel.DataIncio != null && dataModel.DataFim != null)
                    if((dataModel.DataFim.Value - dataModel.DataIncio.Value).TotalDays > diasPermitidos)
                        return true;

            return false;
        }

        
    }


}
