/*
 * Serves HTTP POST endpoints for the workshop's productivity-per-consultant report, in a Faturadas
 * form and an Abertas form, and saves and reads that report's stored filter defaults. Both report
 * actions take the same path. They split the branch code into empresa and revenda, load three
 * stored JSON defaults, put empty instances in place of any that fail to deserialize, look up
 * MARCA for the revenda, run OficinaTipoOSModulo.ConsultaOficinaPorTipoOS and copy each DataRow
 * into a model. The rota key ties the actions together, because what GravaFiltros writes under it
 * is what ObterFiltros and both report actions read back.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Gerencial.Modulos.Oficina;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Annotations;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Controllers.Gerencial.Oficina
{
    /// <summary>
    /// Modelo do Controller usado para Consulta de Oficina Produtividade Consultor de Servicos Tecnico 
    /// </summary>
    [Route(rota)]
    [ApiController]

    public class OficinaConsultorTecnicoController : ControllerBase
    {
        // Rota base
        private const string rota = "ConsultaGerencial/Oficina/ConsultorTecnico";

        /// <summary>
        /// Método de consulta de retorno das informações para utilização dos relatórios da Oficina relacionadas a Produtividade por Consultor de Serviços Técnicos, Faturadas
        /// </summary>
        /// <param name="consultaGerencialConsulta">Parâmetros globais de consulta</param>
        /// <param name="mock">Opcional: utilizado para retorno defaults</param>
        /// <returns></returns>
        [HttpPost("Faturadas")]
        [ProducesResponseType(typeof(IList<OficinaConsultorTecnicoFaturadasModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<IList<OficinaConsultorTecnicoFaturadasModel>> ConsultaOficinaConsultorTecnicoFaturadas(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            // Every failure below is caught here and turned into an error response rather than an
            // unhandled exception, from loading defaults to a missing MARCA row or an unknown
            // column name.
            try
            {
                // DesmontaEmpRev fills empresa and revenda from codigoFilial through out
                // parameters. Both values key every default lookup and the MARCA query below.
                new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out int empresa, out int revenda);
                //  Filtros padrão
                var filtrosTipoDeOs = GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Oficina/TipoDeOs", consultaGerencialConsulta.codigoUsuario);
                // Of the three defaults, only the one read under rota belongs to this controller.
                // The TipoDeOs and Parametros keys are generic Oficina keys, and they supply
                // considerarRevenda, selecaoOsPor, subValorFranquia and departamentos.
                var filtrosPadrao = JsonConvert.DeserializeObject<FiltrosOficinaTipoDeOs>(filtrosTipoDeOs);

                // GravarFiltrosOficinaConsultorTecnico writes under this same rota key, so filters
                // saved there drive considerarVendasInternas and ConsultaOSAberta in this query.
                var filtrosPadraoOficinaConsultorTecnico = GerDefault.ObterDefault(empresa, revenda, rota, consultaGerencialConsulta.codigoUsuario);
                var filtrospadraoOficinaConsultorTecnico = JsonConvert.DeserializeObject<FiltrosOficinaConsultorTecnico>(filtrosPadraoOficinaConsultorTecnico);

                var filtrosPadraoParametros = GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Oficina/Parametros", consultaGerencialConsulta.codigoUsuario);
                var filtrospadraoParametros = JsonConvert.DeserializeObject<FiltrosOficinaParametros>(filtrosPadraoParametros);

                // A missing or empty stored default deserializes to null. Each null is replaced by
                // a newly constructed filter, so the property reads in the query never hit a null
                // object.
                if (filtrosPadrao == null)
                {
                    filtrosPadrao = new FiltrosOficinaTipoDeOs();
                }

                if (filtrospadraoOficinaConsultorTecnico == null)
                {
                    filtrospadraoOficinaConsultorTecnico = new FiltrosOficinaConsultorTecnico();
                }

                if (filtrospadraoParametros == null)
                {
                    filtrospadraoParametros = new FiltrosOficinaParametros();
                }

                // Obtém marca
                string marca = new FuncoesGerais().BuscaParametros(new string[] { "MARCA" }, "GER_REVENDA", $"EMPRESA = {empresa}", $" REVENDA = {revenda}").Tables[0].Rows[0]["MARCA"].ToString();

                // The MARCA lookup above takes Tables[0].Rows[0], so a revenda with no GER_REVENDA
                // row throws, and the catch answers it.
                var modulo = new OficinaTipoOSModulo();
                var faturadas = new DataTable();
                // max stays 0 until a query is accepted, and tentativas caps the loop at 12
                // passes.
                var max = 0;
                var tentativas = 0;
                // This is a local date window that the loop moves back one month per pass. The
                // request's dates are only the starting point.
                var dataInicio = consultaGerencialConsulta.dataInicio;
                var dataFim = consultaGerencialConsulta.dataFim;

                // Realiza a consulta; em modo mock retrocede um mês por vez até obter resultado
                while (max <= 0 && tentativas++ < 12) // Limite de 12 meses
                {
                    // The call passes both the request's empresaRevenda and the split empresa and
                    // revenda, along with the TiposOS value for the invoiced report.
                    // ConsultaOSAberta is turned into a bool by comparing the char to 'S', and any
                    // other char gives false.
                    faturadas = modulo.ConsultaOficinaPorTipoOS(dataInicio, dataFim, consultaGerencialConsulta.empresaRevenda, filtrospadraoParametros.departamentos,
                                                                    filtrospadraoOficinaConsultorTecnico.considerarVendasInternas, filtrosPadrao.considerarRevenda, filtrosPadrao.selecaoOsPor, filtrosPadrao.subValorFranquia, empresa, revenda, marca,
                                                                OficinaModulo.TiposOS.ProdutividadePorConsultorDeServicosTecnicos, filtrospadraoOficinaConsultorTecnico.ConsultaOSAberta == 'S');
                    // Outside mock mode max becomes 1, so the loop runs exactly once. In mock mode
                    // max is the row count. With zero rows the loop repeats on the previous month
                    // and stops at the first month that returns rows. Because tentativas++ < 12 is
                    // tested before each pass, there are at most 12 passes.
                    max = mock ? faturadas.Rows.Count : 1;

                    // The window shifts after every pass, including the last, but only the pass
                    // that produced faturadas matters. For example, a mock request for an empty
                    // month is retried with the month before, then the one before that.
                    dataInicio = dataInicio.AddMonths(-1).PrimeiroDia();
                    dataFim = dataFim.AddMonths(-1).UltimoDia();
                }
                var resultado = new List<OficinaConsultorTecnicoFaturadasModel>();
                foreach (DataRow linha in faturadas.Rows)
                {
                    var itemConsulta = new OficinaConsultorTecnicoFaturadasModel
                    {
                        ordem = linha["ORDEM"].ToString().ToInt(),
                        vendedor = linha["VENDEDOR"].ToString(),
                        codVendedor = linha["COD_VENDEDOR"].ToString().ToInt(),
                        vlrAcumulado = linha["VLR_ACUMULADO"].ToString().ToDouble(),
                        vlrFranquiaAcu = linha["VLR_FRANQUIA_ACU"].ToString().ToDouble(),
                        vlrDia = linha["VLR_DIA"].ToString().ToDouble(),
                        vlrFranquiaDia = linha["VLR_FRANQUIA_DIA"].ToString().ToDouble(),
                        vlrTotal = linha["VLR_TOTAL"].ToString().ToDouble(),
                        vlrObjetivo = linha["VLR_OBJETIVO"].ToString().ToDouble(),
                        vlrObjetivoMo = linha["VLR_OBJETIVO_MO"].ToString().ToDouble(),
                        qtdAcumulado = linha["QTD_ACUMULADO"].ToString().ToInt(),
                        qtdDia = linha["QTD_DIA"].ToString().ToInt(),
                        qtdTotal = linha["QTD_TOTAL"].ToString().ToInt(),
                        vlrPecas = linha["VLR_PECAS"].ToString().ToDouble(),
                        vlrServicos = linha["VLR_SERVICOS"].ToString().ToDouble(),
                        vlrDifPeca = linha["VLR_DIF_PECA"].ToString().ToDouble(),
                        vlrDifMo = linha["VLR_DIF_MO"].ToString().ToDouble(),
                        ticketMedio = linha["TICKET_MEDIO"].ToString().ToDouble(),
                        _Ordemlinha = linha["_ORDEMLINHA"].ToString(),
                        ticketMedios = linha["TICKET_MEDIOS"].ToString().ToDouble(),
                        ticketMediop = linha["TICKET_MEDIOP"].ToString().ToDouble(),
                        qtdPassagens = linha["QTD_PASSAGENS"].ToString().ToInt(),

                    };

                    resultado.Add(itemConsulta);
                }

                if (mock && resultado.Count == 0) // Detecta que é automação
                {
                    // The placeholder is a default-constructed model, so a mock call always
                    // returns at least one element, even after 12 empty months.
                    resultado.Add(new OficinaConsultorTecnicoFaturadasModel());
                }

                return Ok(resultado);
            }
            catch (System.Exception erro)
            {
                // RetornaMensagemDeErro maps the exception to a status and a body. When it gives
                // no status, 500 is used.
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Método de consulta de retorno das informações para utilização dos relatórios da Oficina relacionadas a Produtividade por Consultor de Serviços Técnicos, Abertas
        /// </summary>
        /// <param name="consultaGerencialConsulta">Parâmetros globais de consulta</param>
        /// <param name="mock">Opcional: utilizado para retorno defaults</param>
        /// <returns></returns>
        [HttpPost("Abertas")]
        [ProducesResponseType(typeof(IList<OficinaConsultorTecnicoAbertasModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<IList<OficinaConsultorTecnicoAbertasModel>> ConsultaOficinaConsultorTecnicoAbertas(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            // Same flow as Faturadas except that there is no retry loop. In mock mode the
            // placeholder is added only when the single query returns no rows.
            try
            {
                new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out int empresa, out int revenda);
                //  Filtros padrão
                var filtrosTipoDeOs = GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Oficina/TipoDeOs", consultaGerencialConsulta.codigoUsuario);
                var filtrosPadrao = JsonConvert.DeserializeObject<FiltrosOficinaTipoDeOs>(filtrosTipoDeOs);

                var filtrosPadraoOficinaConsultorTecnico = GerDefault.ObterDefault(empresa, revenda, rota, consultaGerencialConsulta.codigoUsuario);
                var filtrospadraoOficinaConsultorTecnico = JsonConvert.DeserializeObject<FiltrosOficinaConsultorTecnico>(filtrosPadraoOficinaConsultorTecnico);

                var filtrosPadraoParametros = GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Oficina/Parametros", consultaGerencialConsulta.codigoUsuario);
                var filtrospadraoParametros = JsonConvert.DeserializeObject<FiltrosOficinaParametros>(filtrosPadraoParametros);

                if (filtrosPadrao == null)
                {
                    filtrosPadrao = new FiltrosOficinaTipoDeOs();
                }

                if (filtrospadraoOficinaConsultorTecnico == null)
                {
                    filtrospadraoOficinaConsultorTecnico = new FiltrosOficinaConsultorTecnico();
                }

                if (filtrospadraoParametros == null)
                {
                    filtrospadraoParametros = new FiltrosOficinaParametros();
                }

                // Obtém marca
                string marca = new FuncoesGerais().BuscaParametros(new string[] { "MARCA" }, "GER_REVENDA", $"EMPRESA = {empresa}", $" REVENDA = {revenda}").Tables[0].Rows[0]["MARCA"].ToString();

                var modulo = new OficinaTipoOSModulo();
                // Uses the request dates as given and the TiposOS value for open orders. The
                // filter arguments are the same as in Faturadas.
                var abertas = modulo.ConsultaOficinaPorTipoOS(consultaGerencialConsulta.dataInicio, consultaGerencialConsulta.dataFim, consultaGerencialConsulta.empresaRevenda, filtrospadraoParametros.departamentos,
                                                        filtrospadraoOficinaConsultorTecnico.considerarVendasInternas, filtrosPadrao.considerarRevenda, filtrosPadrao.selecaoOsPor, filtrosPadrao.subValorFranquia, empresa, revenda, marca,
                                                    OficinaModulo.TiposOS.ProdutividadePorConsultorDeServicosTecnicosAbertas, filtrospadraoOficinaConsultorTecnico.ConsultaOSAberta == 'S');

                var resultado = new List<OficinaConsultorTecnicoAbertasModel>();
                foreach (DataRow linha in abertas.Rows)
                {
                    // Maps only a subset of the Faturadas columns, leaving out the objetivo,
                    // peças/serviços, difference, ticket and passagens fields.
                    var itemConsulta = new OficinaConsultorTecnicoAbertasModel
                    {
                        ordem = linha["ORDEM"].ToString().ToInt(),
                        vendedor = linha["VENDEDOR"].ToString(),
                        codVendedor = linha["COD_VENDEDOR"].ToString().ToInt(),
                        vlrAcumulado = linha["VLR_ACUMULADO"].ToString().ToDouble(),
                        vlrFranquiaAcu = linha["VLR_FRANQUIA_ACU"].ToString().ToDouble(),
                        vlrDia = linha["VLR_DIA"].ToString().ToDouble(),
                        vlrFranquiaDia = linha["VLR_FRANQUIA_DIA"].ToString().ToDouble(),
                        vlrTotal = linha["VLR_TOTAL"].ToString().ToDouble(),
                        qtdAcumulado = linha["QTD_ACUMULADO"].ToString().ToInt(),
                        qtdDia = linha["QTD_DIA"].ToString().ToInt(),
                        qtdTotal = linha["QTD_TOTAL"].ToString().ToInt(),
                        _Ordemlinha = linha["_ORDEMLINHA"].ToString(),

                    };

                    resultado.Add(itemConsulta);
                }

                if (mock && resultado.Count == 0) // Detecta que é automação
                {
                    resultado.Add(new OficinaConsultorTecnicoAbertasModel());
                }

                return Ok(resultado);
            }
            catch (System.Exception erro)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }
        /// <summary>
        /// Método de gravação dos filtros da consulta de Produtividade por Consultor de Serviços Técnicos
        /// </summary>
        /// <param name="filtro">Objeto de filtro da consulta</param>
        /// <returns></returns>
        [HttpPost("GravaFiltros")]
        public bool GravarFiltrosOficinaConsultorTecnico(GravaFiltrosOficinaConsultorTecnico filtro)
        {
            // There is no try/catch here, so errors from DesmontaEmpRev or GravaDefault reach the
            // framework instead of being mapped like the report actions' errors.
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out int empresa, out int revenda);
            // Only the oficinaConsultorTecnico part of the request is stored, under rota.
            // NullValueHandling.Ignore leaves null properties out of the JSON, so on later reads
            // those properties keep the filter class's own defaults. The bool from GravaDefault is
            // returned as is.
            return GerDefault.GravaDefault(empresa, revenda, rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.oficinaConsultorTecnico, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        /// <summary>
        /// Método de obtenção dos filtros da consulta de Produtividade por Consultor de Serviços Técnicos
        /// </summary>
        /// <param name="filtro">Objeto de filtro da consulta</param>
        /// <returns></returns>
        [HttpPost("ObterFiltros")]
        public FiltrosOficinaConsultorTecnico ObterFiltrosOficinaConsultorTecnico(GerencialFiltroPadraoModel filtro)
        {
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out int empresa, out int revenda);
            var filtros = GerDefault.ObterDefault(empresa, revenda, rota, filtro.codigoUsuario);
            // Unlike the report actions, a null result is not replaced here, so when nothing is
            // stored under rota the null is returned to the caller.
            var result = JsonConvert.DeserializeObject<FiltrosOficinaConsultorTecnico>(filtros);

            return result;
        }
    }
}
