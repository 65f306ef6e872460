/*
 * Serves a departmental vehicle management report over HTTP POST, along with lookup endpoints for
 * its filter pickers and endpoints that save and load a user's filter defaults. Defaults are
 * stored as JSON through GerDefault, keyed by codigoEmpresa, codigoRevenda, a route string and
 * codigoUsuario. GravaFiltros therefore writes exactly what the main query and ObterFiltros later
 * read back. The main query combines those saved filters with a second saved parameter set, runs
 * VeiculosDepartamentoModulo, and maps each returned DataTable row into a
 * VeiculosDepartamentoModel. Every action converts any exception into a status code and body
 * through the shared exception manager.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Gerencial.Modulos.Veiculos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Controllers.Gerencial.Veiculos
{
    /// <summary>
    /// All actions, including the read-only ones, accept POST only. Each one wraps its work in the
    /// same try/catch, so no exception escapes to the framework unhandled.
    /// </summary>
    [Route("ConsultaGerencial/Veiculos/Departamento")]
    [ApiController]
    public class VeiculosDepartamentoController : ControllerBase
    {
        /// <summary>
        /// Used both as the base route and as the storage key for saved defaults. The main query,
        /// GravaFiltros and ObterFiltros all pass it, so they share one stored record per company,
        /// codigoRevenda and user. Changing this string would leave previously saved filters
        /// unreachable.
        /// </summary>
        private const string rota = "ConsultaGerencial/Veiculos/Departamento";

        /// <summary>
        /// Runs the report for the requested period. It first loads the caller's saved department
        /// filters and the saved vehicle parameters, then uses them as query options, so the
        /// request body itself carries only dates, scope and identity.
        /// </summary>
        [AcceptVerbs("POST"), Route("")]
        [ProducesResponseType(200, Type = typeof(List<VeiculosDepartamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiculosDepartamentoModel>> ConsultaVeiculosDepartamento(GerencialConsultaModel consultaGerencialConsulta)
        {
            try
            {
                GeralUtils geralUtils = new GeralUtils();
                int codigoEmpresa = 0;
                int codigoRevenda = 0;
                // Fills codigoEmpresa and codigoRevenda from codigoFilial. These two codes only
                // select which saved defaults are loaded. The query below filters on the request's
                // empresaRevenda instead, so the two values may differ.
                geralUtils.DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out codigoEmpresa, out codigoRevenda);

                // Reads the department filter defaults stored under this controller's route key
                // for the requesting user.
                var jsonTransacoes = GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, consultaGerencialConsulta.codigoUsuario);
                FiltrosVeiculoDepartamento filtrosVendasDepartamento = JsonConvert.DeserializeObject<FiltrosVeiculoDepartamento>(jsonTransacoes);

                // Reads a second, separate set of defaults under the Parametros key. No action in
                // this controller writes that key.
                var jsonParametros = GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Veiculos/Parametros", consultaGerencialConsulta.codigoUsuario);
                FiltrosVeiculoParametros filtrosParametros = JsonConvert.DeserializeObject<FiltrosVeiculoParametros>(jsonParametros);

                // When nothing usable was stored and deserialization yields null, a fresh instance
                // is used instead. Its property defaults then act as the filters, and the property
                // reads in the call below do not dereference null.
                if (filtrosVendasDepartamento == null)
                {
                    filtrosVendasDepartamento = new FiltrosVeiculoDepartamento();
                }
                if (filtrosParametros == null)
                {
                    filtrosParametros = new FiltrosVeiculoParametros();
                }

                // All arguments are positional. The first three come from the request, the next
                // seven from the department filters and the last three from the parameter
                // defaults. Their order must match the module method's parameter list exactly.
                DataTable resultado = new VeiculosDepartamentoModulo().ConsultaVeiculosDepartamento(consultaGerencialConsulta.dataInicio,
                                                                                               consultaGerencialConsulta.dataFim,
                                                                                               consultaGerencialConsulta.empresaRevenda,
                                                                                               filtrosVendasDepartamento.TransDevolucao,
                                                                                               filtrosVendasDepartamento.SituacaoEstoque,
                                                                                               filtrosVendasDepartamento.TransVendaInterna,
                                                                                               filtrosVendasDepartamento.Cortesia,
                                                                                               filtrosVendasDepartamento.Familia,
                                                                                               filtrosVendasDepartamento.ConsiderarRevenda,
                                                                                               filtrosVendasDepartamento.VendaDireta,
                                                                                               filtrosParametros.NovoUsado,
                                                                                               filtrosParametros.DeptoVeiculo,
                                                                                               filtrosParametros.ImprimirSomentePeriodo);

                // Built from the table rows in order. An empty table produces an empty list
                // returned with status 200.
                List<VeiculosDepartamentoModel> veiculosDepartamentoModels = new List<VeiculosDepartamentoModel>();
                foreach (DataRow row in resultado.Rows)
                {
                    VeiculosDepartamentoModel modelOrigem = new VeiculosDepartamentoModel
                    {
                        desDepartamento = row["DES_DEPARTAMENTO"].ToString(),
                        departamento = row["DEPARTAMENTO"].ToString().ToInt(),
                        vendaDia = row["VENDA_DIA"].ToString().ToDouble(),
                        vendaMes = row["VENDA_MES"].ToString().ToDouble(),
                        custoDia = row["CUSTO_DIA"].ToString().ToDouble(),
                        custoMes = row["CUSTO_MES"].ToString().ToDouble(),
                        rentabilidade = row["RENTABILIDADE"].ToString().ToDouble(),
                        rentabilidadePer = row["RENTABILIDADE_PER"].ToString().ToDouble(),
                        vendaMa = row["VENDA_MA"].ToString().ToDouble(),
                        custoMa = row["CUSTO_MA"].ToString().ToDouble(),
                        rentabilidadeMa = row["RENTABILIDADE_MA"].ToString().ToDouble(),
                        quantidadeVda = row["QUANTIDADE_VDA"].ToString().ToDouble(),
                        quantidadeEstoque = row["QUANTIDADE_ESTOQUE"].ToString().ToInt(),
                        rentabilidadeMaPer = row["RENTABILIDADE_MA_PER"].ToString().ToDouble(),
                        quantidadeVdaMa = row["QUANTIDADE_VDA_MA"].ToString().ToInt(),
                        qtdeEstoqueTotal = row["QTDE_ESTOQUE_TOTAL"].ToString().ToInt(),
                        rentabilidadeLiq = row["RENTABILIDADE_LIQ"].ToString().ToDouble(),
                        rentabilidadeLiqPer = row["RENTABILIDADE_LIQ_PER"].ToString().ToDouble(),
                        rentabilidadeLiqMa = row["RENTABILIDADE_LIQ_MA"].ToString().ToDouble(),
                        rentabilidadeLiqMaPer = row["RENTABILIDADE_LIQ_MA_PER"].ToString().ToDouble(),
                        vendaMesPres = row["VENDA_MES_PRES"].ToString().ToDouble(),
                        vendaMaPres = row["VENDA_MA_PRES"].ToString().ToDouble(),
                        custoMesHist = row["CUSTO_MES_HIST"].ToString().ToDouble(),
                        custoMesPres = row["CUSTO_MES_PRES"].ToString().ToDouble(),
                        custoMaHist = row["CUSTO_MA_HIST"].ToString().ToDouble(),
                        custoMaPres = row["CUSTO_MA_PRES"].ToString().ToDouble(),
                        desDepartamentoOrd = row["DES_DEPARTAMENTO_ORD"].ToString(),
                        _OrdemLinha = row["_ORDEMLINHA"].ToString(),
                        cortesiaMes = row["CORTESIA_MES"].ToString().ToDouble(),
                        cortesiaMa = row["CORTESIA_MA"].ToString().ToDouble(),
                        vendaInternaMes = row["VENDA_INTERNA_MES"].ToString().ToDouble(),
                        vendaInternaMa = row["VENDA_INTERNA_MA"].ToString().ToDouble(),

                        lucroPerH = row["LUCROPERH"].ToString().ToDouble(),
                        lucroPerP = row["LUCROPERP"].ToString().ToDouble(),
                        lucroBrutoH = row["LUCROBRUTOH"].ToString().ToDouble(),
                        lucroBrutoP = row["LUCROBRUTOP"].ToString().ToDouble(),
                        lucroGerencialH = row["LUCROGERENCIALH"].ToString().ToDouble(),
                        lucroGerencialP = row["LUCROGERENCIALP"].ToString().ToDouble(),

                        perLucroPerH = row["PERLUCROPERH"].ToString().ToDouble(),
                        perLucroPerP = row["PERLUCROPERP"].ToString().ToDouble(),
                        perLucroBrutoH = row["PERLUCROBRUTOH"].ToString().ToDouble(),
                        perLucroBrutoP = row["PERLUCROBRUTOP"].ToString().ToDouble(),
                        perLucroGerencialH = row["PERLUCROGERENCIALH"].ToString().ToDouble(),
                        perLucroGerencialP = row["PERLUCROGERENCIALP"].ToString().ToDouble(),

                        lucroPerH_MA = row["LUCROPERHMA"].ToString().ToDouble(),
                        lucroPerP_MA = row["LUCROPERPMA"].ToString().ToDouble(),
                        lucroBrutoH_MA = row["LUCROBRUTOHMA"].ToString().ToDouble(),
                        lucroBrutoP_MA = row["LUCROBRUTOPMA"].ToString().ToDouble(),
                        lucroGerencialH_MA = row["LUCROGERENCIALHMA"].ToString().ToDouble(),
                        lucroGerencialP_MA = row["LUCROGERENCIALPMA"].ToString().ToDouble(),

                        perLucroPerH_MA = row["PERLUCROPERHMA"].ToString().ToDouble(),
                        perLucroPerP_MA = row["PERLUCROPERPMA"].ToString().ToDouble(),
                        perLucroBrutoH_MA = row["PERLUCROBRUTOHMA"].ToString().ToDouble(),
                        perLucroBrutoP_MA = row["PERLUCROBRUTOPMA"].ToString().ToDouble(),
                        perLucroGerencialH_MA = row["PERLUCROGERENCIALHMA"].ToString().ToDouble(),
                        perLucroGerencialP_MA = row["PERLUCROGERENCIALPMA"].ToString().ToDouble(),
                    };
                    veiculosDepartamentoModels.Add(modelOrigem);
                }

                return Ok(veiculosDepartamentoModels);
            }
            catch (Exception e)
            {
                // Translates the exception into the response's status code and body.
                var exceptionResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // Uses the status code the exception manager chose, or 500 when it left none.
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        /// <summary>
        /// Supplies the selection list for the return-transaction filter, built from the
        /// transaction type posted by the client.
        /// </summary>
        [AcceptVerbs("POST"), Route("SelecionarTransacaoDevolucao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarTransacaoDevolucaoVeiculosDepartamento(FatTipoTransacao tipoTransacao)
        {
            try
            {
                // The second argument is the only difference from SelecionarTransacaoVendaInterna,
                // which passes 2 instead of 1.
                SelRegistro sel = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 1, false);
                // Runs the selection before returning, so the serialized response reflects its
                // state after execute.
                sel.execute();
                return Ok(sel);
            }
            catch (Exception e)
            {
                var exceptionResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        /// <summary>
        /// Supplies the selection list for the stock-situation filter from the posted VeiSituacao.
        /// </summary>
        [AcceptVerbs("POST"), Route("SelecionarSituacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarSituacaoVeiculosDepartamento(VeiSituacao veiSituacao)
        {
            try
            {
                // Runs the built selection so the response carries its post-execute state.
                SelRegistro sel = VeiSituacao.SelRegistroVeiSituacao(veiSituacao, false);
                sel.execute();
                return Ok(sel);
            }
            catch (Exception e)
            {
                var exceptionResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        /// <summary>
        /// Supplies the selection list for the internal-sale transaction filter. It shares
        /// FatTipoTransacao's factory with the return-transaction endpoint.
        /// </summary>
        [AcceptVerbs("POST"), Route("SelecionarTransacaoVendaInterna")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarTransacaoVendaInternaVeiculosDepartamento(FatTipoTransacao tipoTransacao)
        {
            try
            {
                // Passes 2 where the return-transaction endpoint passes 1. Everything else in the
                // two actions is identical.
                SelRegistro sel = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 2, false);
                sel.execute();
                return Ok(sel);
            }
            catch (Exception e)
            {
                var exceptionResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        /// <summary>
        /// Supplies the selection list for the cortesia filter from the posted
        /// VeiTipoRetornoModulo.
        /// </summary>
        [AcceptVerbs("POST"), Route("SelecionarCortesia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarCortesiaVeiculosDepartamento(VeiTipoRetornoModulo veiTipoRetorno)
        {
            try
            {
                // Unlike the other lookups, this one passes true as the final flag, together with
                // 0.
                SelRegistro sel = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
                sel.execute();
                return Ok(sel);
            }
            catch (Exception e)
            {
                var exceptionResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        /// <summary>
        /// Supplies the selection list for the familia filter.
        /// </summary>
        [AcceptVerbs("POST"), Route("SelecionarFamilia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarFamiliaVeiculosDepartamento(VeiTipoFamilia veiTipoFamilia)
        {
            try
            {
                // Takes no extra arguments beyond the posted entity and is executed before being
                // returned.
                SelRegistro sel = VeiTipoFamilia.SelRegistroVeiTipoFamilia(veiTipoFamilia);
                sel.execute();
                return Ok(sel);
            }
            catch (Exception e)
            {
                var exceptionResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        /// <summary>
        /// Saves filtro.veiculoDepartamento as the user's default department filters under rota.
        /// The main query and ObterFiltros read these values on later calls. The bool returned is
        /// whatever GravaDefault reports.
        /// </summary>
        [AcceptVerbs("POST"), Route("GravaFiltros")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> GravaFiltrosVeiculosDepartamento(GravaFiltrosDepartamento filtro)
        {
            try
            {
                // Splits empresaRevenda at its first dot. For example, "12.3" gives IndexOf 2,
                // Substring(0, 2) = "12" for the company, and Substring(3, 4 - 3) = "3" for
                // codigoRevenda. With no dot, IndexOf is -1 and Substring(0, -1) throws
                // ArgumentOutOfRangeException. A non-numeric part makes Int32.Parse throw. Both
                // failures end in the catch.
                int codigoEmpresa = Int32.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
                int codigoRevenda = Int32.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));

                // Null properties are left out of the stored JSON. When the record is read back,
                // those properties keep FiltrosVeiculoDepartamento's own initial values instead of
                // being set to null.
                return Ok(GerDefault.GravaDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.veiculoDepartamento, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore })));
            }
            catch (Exception e)
            {
                var exceptionResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        /// <summary>
        /// Returns the saved department filters so the client can pre-fill its filter screen.
        /// </summary>
        [AcceptVerbs("POST"), Route("ObterFiltros")]
        [ProducesResponseType(200, Type = typeof(FiltrosVeiculoDepartamento))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FiltrosVeiculoDepartamento> ObterFiltrosVeiculosDepartamento(GerencialFiltroPadraoModel filtro)
        {
            try
            {
                // Uses the same dot-split parsing as GravaFiltros. The same malformed-input
                // behaviour applies here.
                int codigoEmpresa = Int32.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
                int codigoRevenda = Int32.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));

                // Reads the same record GravaFiltros writes, keyed by rota and codigoUsuario.
                var json = GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario);
                FiltrosVeiculoDepartamento filtroFinal = JsonConvert.DeserializeObject<FiltrosVeiculoDepartamento>(json);

                // Unlike the main query, there is no fallback to a new instance here, so a null
                // deserialization result is returned as is.
                return Ok(filtroFinal);
            }
            catch (Exception e)
            {
                var exceptionResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }
    }
}
