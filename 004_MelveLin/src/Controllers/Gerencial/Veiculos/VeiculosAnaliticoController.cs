/*
 * Serves an analytic vehicle sales report over HTTP, plus helper endpoints that return selection
 * lists for the report's filters and save or load a user's filter choices. The main POST reads two
 * saved per-user filter sets through GerDefault: the analytic set under this controller's route
 * and a shared parameter set under the Parametros key. It combines them with the request's period
 * and company/reseller value, runs the query in VeiculosAnaliticoModulo, and maps each DataTable
 * row to a VeiculosAnaliticoModel. GravaFiltros writes JSON under the same route key that the main
 * query and ObterFiltros read back, so saved choices apply to the next report. Every action turns
 * any exception into a status code and body through ExceptionManager.RetornaMensagemDeErro, using
 * 500 when no code is set.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Gerencial.Modulos.Veiculos;
using MelveLin.Geral;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Controllers.Gerencial.Veiculos
{
    [Route(rota)]
    [ApiController]
    public class VeiculosAnaliticoController : ControllerBase
    {
        #region ROTA
        /// <summary>
        /// Serves two roles: it is the URL prefix for every action here, and it is the key passed
        /// to GerDefault when analytic filters are read or written. Changing it changes both the
        /// address and the key, so filters already stored under the old key would no longer be read
        /// by the main query or by ObterFiltros.
        /// </summary>
        private const string rota = "ConsultaGerencial/Veiculos/Analitico";
        #endregion

        /// <summary>
        /// Builds the report from stored filters rather than from the request body. Only
        /// codigoFilial, codigoUsuario, empresaRevenda and the period are taken from the request;
        /// everything else comes from the saved defaults, or from the filter classes' own defaults
        /// when nothing is saved.
        /// </summary>
        [HttpPost]
        [Route("")]
        [SwaggerRequestExample(typeof(GerencialConsultaModel), typeof(ConsultaGerencialConsultaExample))]
        [ProducesResponseType(200, Type = typeof(List<VeiculosAnaliticoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiculosAnaliticoModel>> ConsultaVeiculosAnalitico(GerencialConsultaModel consultaGerencialConsulta)
        {
            try
            {
                #region Obtem Empresa e Revenda
                // These codes are used only to look up the saved defaults below; the query itself
                // receives consultaGerencialConsulta.empresaRevenda instead.
                int codigoEmpresa, codigoRevenda;
                // Splits codigoFilial into the company and reseller codes through out parameters,
                // and these codes feed both GerDefault lookups.
                new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out codigoEmpresa, out codigoRevenda);
                #endregion

                #region Ajustando paramtros
                // Loads this user's analytic filter JSON, stored under the rota key, and
                // deserializes it into the analytic filter type.
                FiltrosVeiculoAnalitico filtroVeiculoAnalitico = JsonConvert.DeserializeObject<FiltrosVeiculoAnalitico>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, consultaGerencialConsulta.codigoUsuario));
                // The shared parameter set lives under a separate key, so values saved by another
                // screen using that key also shape this report.
                FiltrosVeiculoParametros filtroVeiculoParametros = JsonConvert.DeserializeObject<FiltrosVeiculoParametros>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Veiculos/Parametros", consultaGerencialConsulta.codigoUsuario));

                // If the stored JSON yields no object, a default-constructed filter is used
                // instead, so the property reads below do not throw and the report runs with class
                // defaults.
                if (filtroVeiculoAnalitico == null)
                    filtroVeiculoAnalitico = new FiltrosVeiculoAnalitico();

                if (filtroVeiculoParametros == null)
                    filtroVeiculoParametros = new FiltrosVeiculoParametros();

                #endregion

                #region Extrai os parametros
                // Copies every filter value into a local before the query call; any property not
                // present in the stored JSON keeps the default value of FiltrosVeiculoAnalitico.
                string familia = filtroVeiculoAnalitico.Familia;
                string retornoFI = filtroVeiculoAnalitico.RetornoFI;
                string retornoFI1 = filtroVeiculoAnalitico.RetornoFI1;
                string retornoFI2 = filtroVeiculoAnalitico.RetornoFI2;
                string transDevolucao = filtroVeiculoAnalitico.TransDevolucao;
                string transVendaInterna = filtroVeiculoAnalitico.TransVendaInterna;
                string cortesia = filtroVeiculoAnalitico.Cortesia;
                int considerarRevenda = filtroVeiculoAnalitico.ConsiderarRevenda;
                bool vendaDireta = filtroVeiculoAnalitico.VendaDireta;
                bool considerarBonusFaturaDiretaFabrica = filtroVeiculoAnalitico.ConsiderarBonusFabricaVD;

                // Whether new or used vehicles are covered, the department and the period-only
                // flag come from the shared parameter set, not from the analytic set.
                int novoUsado = filtroVeiculoParametros.NovoUsado;

                string deptoVeiculo = filtroVeiculoParametros.DeptoVeiculo;
                bool imprimirSomentePeriodo = filtroVeiculoParametros.ImprimirSomentePeriodo;

                //Periodo
                DateTime dataInicio = consultaGerencialConsulta.dataInicio;
                // The period always comes from the request, so saved filters never fix the dates.
                DateTime dataFim = consultaGerencialConsulta.dataFim;
                #endregion

                #region Consulta Veiculos

                // A new module instance is created per request, and no state is kept between
                // calls.
                VeiculosAnaliticoModulo veiculos = new VeiculosAnaliticoModulo();
                // Arguments are positional, and several adjacent ones are plain strings, so
                // reordering them would still compile but would send values into the wrong
                // filters; the order must match the module method's parameter list.
                DataTable dtConsulta = veiculos.ConsultaVeiculosAnalitico(dataInicio, dataFim, consultaGerencialConsulta.empresaRevenda, transDevolucao, transVendaInterna, cortesia, familia, retornoFI, retornoFI1, retornoFI2,
                    considerarRevenda, vendaDireta, considerarBonusFaturaDiretaFabrica, novoUsado, deptoVeiculo, imprimirSomentePeriodo);
                #endregion

                #region Monta Retorno

                // When the query returns no rows, the list stays empty and the client receives 200
                // with an empty array.
                List<VeiculosAnaliticoModel> listaRetorno = new List<VeiculosAnaliticoModel>();

                // Each row becomes one model. The column names must match what the query returns,
                // because the DataRow indexer throws ArgumentException for an unknown name, and
                // the catch block then turns that into an error response.
                foreach (DataRow dr in dtConsulta.Rows)
                {
                    VeiculosAnaliticoModel retorno = new VeiculosAnaliticoModel()
                    {
                        desFamilia = dr["DES_FAMILIA"].ToString(),
                        desModelo = dr["DES_MODELO"].ToString(),
                        chassi = dr["CHASSI"].ToString(),
                        nomeVendedor = dr["NOME_VENDEDOR"].ToString(),
                        nomeCliente = dr["NOME_CLIENTE"].ToString(),
                        cidade = dr["CIDADE"].ToString(),
                        numeroNotaNFSaida = dr["NUMERO_NOTA_NFSAIDA"].ToString().ToInt(),
                        valorVendaPresente = dr["VALOR_VENDA_PRES"].ToString().ToDouble(),
                        numeroNotaNFEntrada = dr["NUMERO_NOTA_NFENTRADA"].ToString().ToInt(),
                        dtaEntrada = dr["DTA_ENTRADA"].ToString().ToDateTime(),
                        dtaVenda = dr["DTA_VENDA"].ToString().ToDateTime(),
                        valorVenda = dr["VALOR_VENDA"].ToString().ToDouble(),
                        valorCustoContabil = dr["VALOR_CUSTO_CONTABIL"].ToString().ToDouble(),
                        valorCustoPresente = dr["VALOR_CUSTO_PRES"].ToString().ToDouble(),
                        valorCustoHistorico = dr["VALOR_CUSTO_HIST"].ToString().ToDouble(),
                        percentualRentabilidadeBruta = dr["PER_RENTABILIDADE_BRUTA"].ToString().ToDouble(),
                        percentualRentabilidadePresente = dr["PER_RENTABILIDADE_PRES"].ToString().ToDouble(),
                        percentualRentabilidadeHistorica = dr["PER_RENTABILIDADE_HIST"].ToString().ToDouble(),
                        valorRentabilidadeBruta = dr["VALOR_RENT_BRUTA"].ToString().ToDouble(),
                        valorRentabilidadePresente = dr["VALOR_RENT_PRES"].ToString().ToDouble(),
                        valorRentabilidadeHistorica = dr["VALOR_RENT_HIST"].ToString().ToDouble(),
                        empresa = dr["EMPRESA"].ToString(),
                        revenda = dr["REVENDA"].ToString(),
                        veiculo = dr["VEICULO"].ToString(),
                        departamento = dr["DEPARTAMENTO"].ToString().ToInt(),
                        novoUsado = dr["NOVO_USADO"].ToString(),
                        tipoMov = dr["TIPO_MOV"].ToString(),
                        situacao = dr["SITUACAO"].ToString(),
                        proposta = dr["PROPOSTA"].ToString(),
                        negociacao = dr["NEGOCIACAO"].ToString(),
                        vendedor = dr["VENDEDOR"].ToString().ToInt(),
                        _OrdemLinha = dr["_ORDEMLINHA"].ToString(),
                        cortesia = dr["CORTESIA"].ToString().ToDouble(),
                        lucroBrutoV = dr["LUCRO_BRUTO_V"].ToString().ToDouble(),
                        lucroGerencial = dr["LUCRO_GERENCIAL"].ToString().ToDouble(),
                        percentualBruto = dr["PERC_BRUTO"].ToString().ToDouble(),
                        revendaProposta = dr["REVENDA_PROPOSTA"].ToString(),
                        revendaNota = dr["REVENDA_NOTA"].ToString().ToInt(),
                        valFI = dr["VAL_FI"].ToString().ToDouble(),
                        valFI1 = dr["VAL_FI1"].ToString().ToDouble(),
                        valFI2 = dr["VAL_FI2"].ToString().ToDouble(),
                        modelo = dr["MODELO"].ToString(),
                        opcionais = dr["OPCIONAIS"].ToString(),
                        valorVendaInterna = dr["VAL_VENDA_INTERNA"].ToString().ToDouble(),
                        valorBonusFabrica = dr["VAL_BONUS_FAB"].ToString().ToDouble(),
                        dtaDevolucao = dr["DTA_DEVOLUCAO"].ToString().ToDateTime(),
                    };

                    // Rows are appended in the order the DataTable holds them, so any ordering
                    // comes from the query.
                    listaRetorno.Add(retorno);
                }
                #endregion

                // Returns 200 with the full list, and no paging is applied.
                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro builds the error response from the exception; this lets
                // error mapping stay in one place for all actions.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the returned result carries no status code, 500 is used, and the body is
                // whatever value the manager produced.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the selection list for the return (devolução) transaction filter. It differs
        /// from the internal-sale endpoint only in the second argument passed to
        /// SelRegistroFatTipoTransacao, 1 here and 2 there.
        /// </summary>
        [HttpPost]
        [Route("SelecionarTransacaoDevolucao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarTransacaoDevolucaoVeiculosAnalitico(FatTipoTransacao tipoTransacao)
        {
            try
            {
                SelRegistro select = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 1, false);
                // The selection is executed before it is handed to Ok, so the serialized object
                // reflects the executed state.
                select.execute();
                return Ok(select);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelecionarTransacaoVendaInterna")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarTransacaoVendaInternaVeiculosAnalitico(FatTipoTransacao tipoTransacao)
        {
            try
            {
                // Same call as the return-transaction selector, but with 2 as the second argument.
                SelRegistro select = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 2, false);
                select.execute();
                return Ok(select);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelecionarCortesia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarCortesiaVeiculosAnalitico(VeiTipoRetornoModulo veiTipoRetorno)
        {
            try
            {
                // Builds the courtesy selector from VeiTipoRetornoModulo with arguments 0 and
                // true.
                SelRegistro select = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
                select.execute();
                return Ok(select);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelecionarFamilia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarFamiliaVeiculosAnalitico(VeiTipoFamilia veiTipoFamilia)
        {
            try
            {
                // The family selector takes only the request object, with no extra arguments.
                SelRegistro select = VeiTipoFamilia.SelRegistroVeiTipoFamilia(veiTipoFamilia);
                select.execute();
                return Ok(select);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelecionarFI")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarFI(VeiTipoRetornoModulo veiTipoRetorno)
        {
            try
            {
                // Uses exactly the same call and arguments as SelecionarCortesia, so for the same
                // input both return the same selection.
                SelRegistro select = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
                select.execute();
                return Ok(select);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelecionarFI1")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarFI1(VeiTipoRetornoModulo veiTipoRetorno)
        {
            try
            {
                // Same call and arguments as SelecionarFI, and only the route differs.
                SelRegistro select = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
                select.execute();
                return Ok(select);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelecionarFI2")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarFI2(VeiTipoRetornoModulo veiTipoRetorno)
        {
            try
            {
                // Same call and arguments as SelecionarFI and SelecionarFI1.
                SelRegistro select = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
                select.execute();
                return Ok(select);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("GravaFiltros")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> GravaFiltrosVeiculosAnalitico(GravaFiltrosAnalitico filtro)
        {
            try
            {
                // Parses empresaRevenda in the form "company.reseller". For "12.3", IndexOf gives
                // 2, so the company is Substring(0, 2), which is "12". Without a dot IndexOf
                // returns -1 and Substring throws; non-numeric text makes int.Parse throw; both
                // end in the catch block.
                int codigoEmpresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
                // The length is the total length minus the position after the dot, which takes the
                // rest of the string. For "12.3" that is Substring(3, 1), which is "3".
                int codigoRevenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, (filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1))));

                // Nulls are left out of the JSON, so unset properties are not stored and fall back
                // to FiltrosVeiculoAnalitico defaults when the main query deserializes them. The
                // bool returned by GravaDefault is passed to the client as-is.
                return Ok(GerDefault.GravaDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.veiculoAnalitico, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore })));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("ObterFiltros")]
        [ProducesResponseType(200, Type = typeof(FiltrosVeiculoAnalitico))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FiltrosVeiculoAnalitico> ObterFiltrosVeiculosAnalitico(GerencialFiltroPadraoModel filtro)
        {
            try
            {
                // Same "company.reseller" parsing as in GravaFiltros, and it throws in the same
                // ways.
                int codigoEmpresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
                int codigoRevenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, (filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1))));

                // Unlike the main query, no default object is substituted here, so whatever the
                // deserializer yields for the stored value is returned directly.
                return Ok(JsonConvert.DeserializeObject<FiltrosVeiculoAnalitico>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario)));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
