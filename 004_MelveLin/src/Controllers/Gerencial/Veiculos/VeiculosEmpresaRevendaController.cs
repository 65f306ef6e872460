/*
 * Serves a management report of vehicle results grouped by company and dealership, plus the lookup
 * lists its filter screen needs. The main query first looks up two saved settings for the user and
 * branch: the shared vehicle parameters and this page's own filters. It passes them by position to
 * VeiculosEmpresaRevendaModulo and maps each returned DataTable row into a
 * VeiculosEmpresaRevendaModel. GravaFiltros and ObterFiltros save and read the same page filters
 * under the key held in rota. The query reads them back on every call, so whatever was last saved
 * shapes the next query. The Selecionar endpoints build a SelRegistro, run it, and return it with
 * its results already loaded.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Veiculos;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Gerencial.Modulos.Veiculos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Veiculo;
using MelveLin.Utils.Geral;

namespace MelveLin.Controllers.Gerencial.Veiculos
{
    [Route("ConsultaGerencial/Veiculos/EmpresaRevenda")]
    [ApiController]
    public class VeiculosEmpresaRevendaController : ControllerBase
    {
        /// <summary>
        /// Used as the storage key for this page's saved filters in the query, GravaFiltros and
        /// ObterFiltros. Changing it leaves filters saved under the old key unreachable.
        /// </summary>
        private const string rota = "ConsultaGerencial/Veiculos/EmpresaRevenda";

        #region CONSULTA

        /// <summary>
        /// Handles a POST to the base route and returns one model per row of the query. Any failure
        /// becomes a 400 response with the exception message.
        /// </summary>
        [HttpPost]
        public ActionResult<List<VeiculosEmpresaRevendaModel>> ConsultaGerencialVeiculosEmpresaRevenda([FromBody]GerencialConsultaModel consultaGerencialConsulta)
        {
            try
            {
                int empresa;
                int revenda;

                // The empresa and revenda taken from codigoFilial are used only to find the saved
                // settings. The data itself is chosen by consultaGerencialConsulta.empresaRevenda
                // further down.
                new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out empresa, out revenda);

                // This parameters key is the same one the stock controller reads, so settings
                // saved there also change this report.
                var fParam = GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Veiculos/Parametros", consultaGerencialConsulta.codigoUsuario);
                var filtroParametros = JsonConvert.DeserializeObject<FiltrosVeiculoParametros>(fParam);

                var filtro = GerDefault.ObterDefault(empresa, revenda, rota, consultaGerencialConsulta.codigoUsuario);
                var filtros = JsonConvert.DeserializeObject<FiltrosVeiculoEmpresaRevenda>(filtro);

                // When the stored settings give no object, an empty instance is used instead. This
                // lets the long argument list below read its properties without a null check.
                if (filtroParametros == null)
                    filtroParametros = new FiltrosVeiculoParametros();


                if (filtros == null)
                    filtros = new FiltrosVeiculoEmpresaRevenda();

                // Arguments are positional, so their order must match the module's signature
                // exactly. Swapping two filters of the same type would compile but filter on the
                // wrong field.
                var dt = new VeiculosEmpresaRevendaModulo().ConsultaVeiculosEmpresaRevenda(consultaGerencialConsulta.dataInicio, consultaGerencialConsulta.dataFim, consultaGerencialConsulta.empresaRevenda, filtros.TransacaoDevolucao, filtros.TransacaoVendaInterna, filtros.Cortesia, filtros.Retorno, filtros.Familia, filtros.ProjLucroResultado, filtros.TAC, filtros.PLUS, filtros.BonusFabrica, filtros.BonusEmplacamento, filtros.ConsiderarRevenda, filtros.VendaDireta, filtros.DeptoDespVeiNovos, filtros.DeptoDespVeiUsados, filtroParametros.NovoUsado, filtroParametros.DeptoVeiculo, filtroParametros.ImprimirSomentePeriodo);
                var lstRTO = new List<VeiculosEmpresaRevendaModel>();

                // Every column named below must be present in the result. A missing column throws
                // when it is indexed, and the catch below turns that into a 400. Values go through
                // their string form before conversion. Mes1 and Mes2 fields come in pairs from
                // paired columns.
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    VeiculosEmpresaRevendaModel mdl = new VeiculosEmpresaRevendaModel
                    {
                        empresaRevenda = row["EMPRESA_REVENDA"].ToString(),
                        novoUsado = row["NOVO_USADO"].ToString(),
                        qtdMes1 = row["QTD_MES1"].ToString().ToInt(),
                        qtdMes2 = row["QTD_MES2"].ToString().ToInt(),
                        lbtMes1 = row["LBT_MES1"].ToString().ToFloat(),
                        lbtMes2 = row["LBT_MES2"].ToString().ToFloat(),
                        lbuMes1 = row["LBU_MES1"].ToString().ToFloat(),
                        lbuMes2 = row["LBU_MES2"].ToString().ToFloat(),
                        nomeEmpresa = row["NOME_EMPRESA"].ToString(),
                        descrNovoUsado = row["DESCR_NOVO_USADO"].ToString(),
                        _ordemLinha = row["_ORDEMLINHA"].ToString(),
                        lbpMes1 = row["LBP_MES1"].ToString().ToFloat(),
                        lbpMes2 = row["LBP_MES2"].ToString().ToFloat(),
                        lgMes1 = row["LG_MES1"].ToString().ToFloat(),
                        lgMes2 = row["LG_MES2"].ToString().ToFloat(),
                        lucroBrutoVMes1 = row["LUCRO_BRUTO_V_MES1"].ToString().ToFloat(),
                        lucroGerencialMes1 = row["LUCRO_GERENCIAL_MES1"].ToString().ToFloat(),
                        lucroBrutoVMes2 = row["LUCRO_BRUTO_V_MES2"].ToString().ToFloat(),
                        lucroGerencialMes2 = row["LUCRO_GERENCIAL_MES2"].ToString().ToFloat(),

                        diasUteisMes = row["DIAS_UTEIS_MES"].ToString().ToFloat(),
                        diasUteisPeriodo = row["DIAS_UTEIS_PERIODO"].ToString().ToFloat(),
                        projQtd = row["PROJ_QTD"].ToString().ToFloat(),
                        mediaQtd = row["MEDIA_QTD"].ToString().ToFloat(),
                        projLb = row["PROJ_LB"].ToString().ToFloat(),
                        projLg = row["PROJ_LG"].ToString().ToFloat(),
                        projLbp = row["PROJ_LBP"].ToString().ToFloat(),

                        despesa = row["DESPESA"].ToString().ToFloat(),
                        resultado = row["RESULTADO"].ToString().ToFloat(),
                        qntAnoAnterior = row["QTD_ANO_ANTERIOR"].ToString().ToInt(),

                        retorno = row["RETORNO"].ToString().ToFloat(),
                        tac = row["TAC"].ToString().ToFloat(),
                        plus = row["PLUS"].ToString().ToFloat(),
                        bonusFabrica = row["BONUS_FABRICA"].ToString().ToFloat(),
                        bonusEmplacamento = row["BONUS_EMPLACAMENTO"].ToString().ToFloat(),
                        lucroBrutoFi = row["LUCRO_BRUTO_FI"].ToString().ToFloat(),

                        valorVenda1 = row["VALOR_VENDA1"].ToString().ToFloat(),
                        valorVenda2 = row["VALOR_VENDA2"].ToString().ToFloat(),

                        perLucroGerencialMes1 = row["PER_LUCRO_GERENCIAL_MES1"].ToString().ToFloat(),
                        perLucroGerencialMes2 = row["PER_LUCRO_GERENCIAL_MES2"].ToString().ToFloat(),

                        valorVendaPres1 = row["VALOR_VENDA_PRES1"].ToString().ToFloat(),
                        valorVendaPres2 = row["VALOR_VENDA_PRES2"].ToString().ToFloat()
                    };

                    lstRTO.Add(mdl);
                }

                return Ok(lstRTO);
            }
            catch (Exception ex)
            {
                // This catches everything thrown above, including failures while reading or
                // deserializing the saved settings, and answers with status 400 rather than 500.
                return StatusCode(400, "Erro ao processar requisição: " + ex.Message);
            }
        }

        /// <summary>
        /// Saves only filtro.veiculoEmpresaRevenda as JSON under rota, for this user and branch.
        /// Null properties are left out of the JSON, so on reload they take the class defaults.
        /// Returns whatever GravaDefault reports and has no catch, so exceptions reach the
        /// framework.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GravaFiltros")]
        public bool GravaFiltrosVeiculosEmpresaRevenda([FromBody]GravaFiltrosVeiculoEmpresaRevenda filtro)
        {
            int empresa;
            int revenda;

            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out empresa, out revenda);

            return GerDefault.GravaDefault(empresa, revenda, rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.veiculoEmpresaRevenda, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        /// <summary>
        /// Unlike the query, this returns the deserialized object without a fallback, so a caller
        /// can receive null when nothing usable is stored.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterFiltros")]
        public FiltrosVeiculoEmpresaRevenda ObterFiltrosVeiculosEmpresaRevenda([FromBody]GerencialFiltroPadraoModel filtro)
        {
            int empresa;
            int revenda;

            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out empresa, out revenda);
            var filtros = GerDefault.ObterDefault(empresa, revenda, rota, filtro.codigoUsuario);

            return JsonConvert.DeserializeObject<FiltrosVeiculoEmpresaRevenda>(filtros);
        }

        #endregion

        #region SELREGISTROS

        /// <summary>
        /// Retorno, PLUS, TAC, BonusFabrica, Cortesia and BonusEmplacamento all call
        /// SelRegistroVeiTipoRetorno with the same arguments (0, true). Only the route differs, so
        /// the lists come out the same for the same request body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionarRetorno")]
        public SelRegistro SelecionarRetorno([FromBody]VeiTipoRetornoModulo veiTipoRetorno)
        {
            SelRegistro cSelRegistro = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
            // execute runs before returning so the serialized response already carries the
            // selected records.
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarPLUS")]
        public SelRegistro SelecionarPLUS([FromBody]VeiTipoRetornoModulo veiTipoRetorno)
        {
            SelRegistro cSelRegistro = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarTAC")]
        public SelRegistro SelecionarTAC([FromBody]VeiTipoRetornoModulo veiTipoRetorno)
        {
            SelRegistro cSelRegistro = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarBonusFabrica")]
        public SelRegistro SelecionarBonusFabrica([FromBody]VeiTipoRetornoModulo veiTipoRetorno)
        {
            SelRegistro cSelRegistro = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarCortesia")]
        public SelRegistro SelecionarCortesiaVeiculosEmpresaRevenda([FromBody]VeiTipoRetornoModulo veiTipoRetorno)
        {
            SelRegistro cSelRegistro = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarFamilia")]
        public SelRegistro SelecionarFamiliaVeiculosEmpresaRevenda([FromBody]VeiTipoFamilia veiTipoFamilia)
        {
            // The family list is built from the request object alone, with no extra arguments.
            SelRegistro cSelRegistro = VeiTipoFamilia.SelRegistroVeiTipoFamilia(veiTipoFamilia);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarBonusEmplacamento")]
        public SelRegistro SelecionarBonusEmplacamento([FromBody]VeiTipoRetornoModulo veiTipoRetorno)
        {
            SelRegistro cSelRegistro = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 0, true);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarTransacaoVendaInterna")]
        public SelRegistro SelecionarTransacaoVendaInternaVeiculosEmpresaRevenda([FromBody]FatTipoTransacao tipoTransacao)
        {
            // Internal-sale transactions pass 2 and returns pass 1 to the same builder, both with
            // false. Those two numbers are the only thing that tells the two lists apart.
            SelRegistro cSelRegistro = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 2, false);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarTransacaoDevolucao")]
        public SelRegistro SelecionarTransacaoDevolucaoVeiculosEmpresaRevenda([FromBody]FatTipoTransacao tipoTransacao)
        {
            SelRegistro cSelRegistro = FatTipoTransacao.SelRegistroFatTipoTransacao(tipoTransacao, 1, false);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarDeptoDespVeiNovos")]
        public SelRegistro SelecionarDeptoDespVeiNovos([FromBody]GerDepartamento departamento)
        {
            // New-vehicle and used-vehicle department lists use identical arguments (1, true), so
            // the same request body gives the same list on either route.
            SelRegistro cSelRegistro = GerDepartamento.SelRegistroGerDepartamento(departamento, 1, true);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarDeptoDespVeiUsados")]
        public SelRegistro SelecionarDeptoDespVeiUsados([FromBody]GerDepartamento departamento)
        {
            SelRegistro cSelRegistro = GerDepartamento.SelRegistroGerDepartamento(departamento, 1, true);
            cSelRegistro.execute();
            return cSelRegistro;
        }

        #endregion
    }
}
