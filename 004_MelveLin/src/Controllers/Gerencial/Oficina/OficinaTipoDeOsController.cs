/*
 * Answers the workshop service-order-type report in two views, invoiced and open, and stores each
 * user's filters for it. Both query routes split the branch code into empresa and revenda. They
 * then load two filter sets as JSON from GerDefault, this route's own and the shared Oficina
 * parameters, and fall back to empty filter objects. Next they look up the revenda's MARCA, call
 * OficinaTipoOSModulo with one of the TiposOS values and map each returned DataRow into a model by
 * column name. GravaFiltros serializes posted filters into the same store that ObterFiltros and
 * the queries read back.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Gerencial.Modulos.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Controllers.Gerencial.Oficina
{
    [ApiController]
    [Route(rota)]
    public class OficinaTipoDeOsController : ControllerBase
    {
        /// <summary>
        /// Also serves as the GerDefault key for this report's filters, so GravaFiltros,
        /// ObterFiltros and both queries depend on it staying identical.
        /// </summary>
        private const string rota = "ConsultaGerencial/Oficina/TipoDeOs";

        /// <summary>
        /// retorna informações sobre a consulta de tipos de OS Oficina
        /// </summary>
        /// <response code="200">retorna lista de dados</response>
        /// <response code="412">
        /// caso venha erro por exceção de sistema
        /// </response>
        [HttpPost("Faturadas")]
        [SwaggerRequestExample(typeof(GerencialConsultaModel), typeof(ConsultaGerencialConsultaExample))]
        public List<OficinaTipoDeOsFaturadasModel> ConsultaOficinaTipoDeOsFaturadas(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            int empresa, revenda;
            GeralUtils geralUtils = new GeralUtils();
            // codigoFilial is split into empresa and revenda here, while the query below also
            // receives empresaRevenda from the same model; both are used as posted.
            geralUtils.DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out empresa, out revenda);
            //Pegando os filtros que estão no banco de dados.
            FiltrosOficinaTipoDeOs filtrosOficinaTipoDeOs = JsonConvert.DeserializeObject<FiltrosOficinaTipoDeOs>(GerDefault.ObterDefault(empresa, revenda, rota, (int)consultaGerencialConsulta.codigoUsuario));
            // The department selection is not part of this report's filters. It is read from the
            // defaults stored under the shared Oficina Parametros key for the same user and
            // revenda.
            FiltrosOficinaParametros filtrosOficinaParametros = JsonConvert.DeserializeObject<FiltrosOficinaParametros>(GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Oficina/Parametros", (int)consultaGerencialConsulta.codigoUsuario));

            // When deserialization yields null, an empty instance is used, so the property reads
            // passed to the query below do not throw and each filter keeps its default value.
            if (filtrosOficinaTipoDeOs == null)
            {
                filtrosOficinaTipoDeOs = new FiltrosOficinaTipoDeOs()
                {
                };
            }

            if(filtrosOficinaParametros == null)
            {
                filtrosOficinaParametros = new FiltrosOficinaParametros()
                {
                };
            }

            //Etapa Manipulação
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // The WHERE fragments are built by concatenating the codes; for example, empresa 1 and
            // revenda 2 give "EMPRESA = 1" and " REVENDA = 2".
            var dsMarca = funcoesGerais.BuscaParametros(new[] { "MARCA" }, "GER_REVENDA", new[] { "EMPRESA = " + empresa, " REVENDA = " + revenda });
            // Only the first row is read. If the revenda has no GER_REVENDA record, Rows[0] throws
            // and the request fails before the report query runs.
            String marca = dsMarca.Tables[0].Rows[0]["MARCA"].ToString();

            OficinaTipoOSModulo oficinaTipoOSModulo = new OficinaTipoOSModulo();
            // OsFaturada selects the invoiced view; the Abertas route makes the same call with
            // OsAberta, and both pass consultaOSAberta from the saved filters.
            DataTable faturadas = oficinaTipoOSModulo.ConsultaOficinaPorTipoOS(
                consultaGerencialConsulta.dataInicio,
                consultaGerencialConsulta.dataFim,
                consultaGerencialConsulta.empresaRevenda,
                filtrosOficinaParametros.departamentos,
                filtrosOficinaTipoDeOs.considerarVendasInternas,
                filtrosOficinaTipoDeOs.considerarRevenda,
                filtrosOficinaTipoDeOs.selecaoOsPor,
                filtrosOficinaTipoDeOs.subValorFranquia,
                empresa,
                revenda,
                marca,
                OficinaModulo.TiposOS.OsFaturada,
                filtrosOficinaTipoDeOs.consultaOSAberta
                );

            // The list follows the order of the DataTable's rows, so the report keeps whatever
            // order the module's query returns, with _ORDEMLINHA copied through as text.
            List<OficinaTipoDeOsFaturadasModel> faturadasModelo = new List<OficinaTipoDeOsFaturadasModel>();
            foreach (DataRow item in faturadas.Rows)
            {
                OficinaTipoDeOsFaturadasModel oficinaTipoDeOsFaturadasModel = new OficinaTipoDeOsFaturadasModel()
                {
                    tipoOs = item["TIPO_OS"].ToString(),
                    vlrAcumulado = item["VLR_ACUMULADO"].ToString().ToDouble(),
                    vlrDia = item["VLR_DIA"].ToString().ToDouble(),
                    vlrTotal = item["VLR_TOTAL"].ToString().ToDouble(),
                    qtdAcumulado = item["QTD_ACUMULADO"].ToString().ToInt(),
                    qtdDia = item["QTD_DIA"].ToString().ToInt(),
                    qtdTotal = item["QTD_TOTAL"].ToString().ToInt(),
                    vlrFranquiaAcu = item["VLR_FRANQUIA_ACU"].ToString().ToDouble(),
                    vlrFranquiaDia = item["VLR_FRANQUIA_DIA"].ToString().ToDouble(),
                    ticketMedio = item["TICKET_MEDIO"].ToString().ToDouble(),
                    _Ordemlinha = item["_ORDEMLINHA"].ToString(),
                    categoria = item["CATEGORIA"].ToString().ToInt(),
                    vlrLiquido = item["VLR_LIQUIDO"].ToString().ToDouble(),
                    ticketMedios = item["TICKET_MEDIOS"].ToString().ToDouble(),
                    ticketMediop = item["TICKET_MEDIOP"].ToString().ToDouble(),
                    qtdPassagens = item["QTD_PASSAGENS"].ToString().ToInt(),
                };
                faturadasModelo.Add(oficinaTipoDeOsFaturadasModel);
            };

            // With mock set and no rows, a single default-valued model is returned so the caller
            // still receives one entry. When real rows exist, the flag changes nothing.
            if (mock)
            {
                if (faturadasModelo.Count == 0)
                {
                    faturadasModelo.Add(new OficinaTipoDeOsFaturadasModel());
                }
            }
            return faturadasModelo;
        }

        /// <summary>
        /// Consulta de tipos de OS Oficina
        /// </summary>
        [HttpPost("Abertas")]
        public List<OficinaTipoDeOsAbertasModel> ConsultaOficinaTipoDeOsAbertas(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            int empresa, revenda;
            GeralUtils geralUtils = new GeralUtils();
            geralUtils.DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out empresa, out revenda);
            //Pegando os filtros que estão no banco de dados.
            FiltrosOficinaTipoDeOs filtrosOficinaTipoDeOs = JsonConvert.DeserializeObject<FiltrosOficinaTipoDeOs>(GerDefault.ObterDefault(empresa, revenda, rota, (int)consultaGerencialConsulta.codigoUsuario));
            // This is the same two-key load as the Faturadas route: this report's filters plus the
            // shared Oficina parameters for the department list.
            FiltrosOficinaParametros filtrosOficinaParametros = JsonConvert.DeserializeObject<FiltrosOficinaParametros>(GerDefault.ObterDefault(empresa, revenda, "ConsultaGerencial/Oficina/Parametros", (int)consultaGerencialConsulta.codigoUsuario));

            if (filtrosOficinaTipoDeOs == null)
            {
                filtrosOficinaTipoDeOs = new FiltrosOficinaTipoDeOs()
                {
                };
            }

            if (filtrosOficinaParametros == null)
            {
                filtrosOficinaParametros = new FiltrosOficinaParametros()
                {
                };
            }

            //Etapa Manipulação
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            var dsMarca = funcoesGerais.BuscaParametros(new[] { "MARCA" }, "GER_REVENDA", new[] { "EMPRESA = " + empresa, " REVENDA = " + revenda });
            // Same first-row MARCA read as above, with the same failure when the revenda has no
            // record.
            String marca = dsMarca.Tables[0].Rows[0]["MARCA"].ToString();

            OficinaTipoOSModulo oficinaTipoOSModulo = new OficinaTipoOSModulo();
            // OsAberta makes the module return the open-order view, whose rows carry the QTD_MAIOR
            // and VLR_MO/VLR_PECA columns mapped below instead of the ticket and passage columns.
            DataTable abertas = oficinaTipoOSModulo.ConsultaOficinaPorTipoOS(
                consultaGerencialConsulta.dataInicio,
                consultaGerencialConsulta.dataFim,
                consultaGerencialConsulta.empresaRevenda,
                filtrosOficinaParametros.departamentos,
                filtrosOficinaTipoDeOs.considerarVendasInternas,
                filtrosOficinaTipoDeOs.considerarRevenda,
                filtrosOficinaTipoDeOs.selecaoOsPor,
                filtrosOficinaTipoDeOs.subValorFranquia,
                empresa,
                revenda,
                marca,
                OficinaModulo.TiposOS.OsAberta,
                filtrosOficinaTipoDeOs.consultaOSAberta
                );

            List<OficinaTipoDeOsAbertasModel> abertasModelo = new List<OficinaTipoDeOsAbertasModel>();
            foreach (DataRow item in abertas.Rows)
            {
                OficinaTipoDeOsAbertasModel oficinaTipoDeOsAbertasModel = new OficinaTipoDeOsAbertasModel()
                {
                    tipoOs = item["TIPO_OS"].ToString(),
                    vlrAcumulado = item["VLR_ACUMULADO"].ToString().ToDouble(),
                    vlrFranquiaAcu = item["VLR_FRANQUIA_ACU"].ToString().ToDouble(),
                    vlrDia = item["VLR_DIA"].ToString().ToDouble(),
                    vlrFranquiaDia = item["VLR_FRANQUIA_DIA"].ToString().ToDouble(),
                    vlrTotal = item["VLR_TOTAL"].ToString().ToDouble(),
                    qtdAcumulado = item["QTD_ACUMULADO"].ToString().ToInt(),
                    qtdDia = item["QTD_DIA"].ToString().ToInt(),
                    qtdMaior1 = item["QTD_MAIOR1"].ToString().ToInt(),
                    qtdMaior7 = item["QTD_MAIOR7"].ToString().ToInt(),
                    qtdMaior15 = item["QTD_MAIOR15"].ToString().ToInt(),
                    qtdMaior30 = item["QTD_MAIOR30"].ToString().ToInt(),
                    qtdTotal = item["QTD_TOTAL"].ToString().ToInt(),
                    vlrAcumuladoAnt = item["VLR_ACUMULADO_ANT"].ToString().ToDouble(),
                    qtdAcumuladoAnt = item["QTD_ACUMULADO_ANT"].ToString().ToInt(),
                    _Ordemlinha = item["_ORDEMLINHA"].ToString(),
                    categoria = item["CATEGORIA"].ToString().ToInt(),
                    vlrMoDia = item["VLR_MO_DIA"].ToString().ToDouble(),
                    vlrPecaDia = item["VLR_PECA_DIA"].ToString().ToDouble(),
                    vlrMoMes = item["VLR_MO_MES"].ToString().ToDouble(),
                    vlrPecaMes = item["VLR_PECA_MES"].ToString().ToDouble(),
                };
                abertasModelo.Add(oficinaTipoDeOsAbertasModel);
            };

            // Same mock rule: one default model is added only when the real query returned
            // nothing.
            if (mock)
            {
                if (abertasModelo.Count == 0)
                {
                    abertasModelo.Add(new OficinaTipoDeOsAbertasModel());
                }
            }
            return abertasModelo;
        }


        /// <summary>
        /// Gravar informações os filtros sobre Tipos de OS de Oficina
        /// </summary>
        /// <code>filtro.oficinaTipoDeOs</code>
        /// <response code="200">Caso sucesso valor verdadeiro é retornado.</response>
        /// <response code="412">
        /// Precondition Failed - Essa falha pode ser causada por erros ou exceções de sistema. 
        /// </response>
        [HttpPost("GravaFiltros")]
        [SwaggerRequestExample(typeof(GravaFiltrosOficinaTipoDeOs), typeof(GravaFiltrosOficinaTipoDeOsExample))]
        public bool GravaFiltrosOficinaTipoDeOs(GravaFiltrosOficinaTipoDeOs filtro)
        {

            int empresa, revenda;
            GeralUtils geralUtils = new GeralUtils();
            // Writes split empresaRevenda while the queries split codigoFilial, so both must
            // identify the same branch for saved filters to be found.
            geralUtils.DesmontaEmpRev(filtro.empresaRevenda, out empresa, out revenda);

            // Null properties are left out of the stored JSON, so reading it back leaves those
            // fields at whatever value a new FiltrosOficinaTipoDeOs gives them.
            return GerDefault.GravaDefault((int)empresa, (int)revenda, rota, filtro.codigoUsuario,
                 JsonConvert.SerializeObject(filtro.oficinaTipoDeOs, new JsonSerializerSettings
                 {
                     NullValueHandling = NullValueHandling.Ignore
                 }));
        }


        /// <summary>
        /// Obter informações os filtros sobre Tipos de OS de Oficina
        /// </summary>
        /// <response code="200">Caso sucesso valor verdadeiro é retornado.</response>
        /// <response code="412">
        /// Precondition Failed - Essa falha pode ser causada por erros ou exceções de sistema. 
        /// </response>
        [HttpPost("ObterFiltros")]
        [SwaggerRequestExample(typeof(GerencialFiltroPadraoModel), typeof(FiltroPadraoExample))]
        public FiltrosOficinaTipoDeOs ObterFiltrosOficinaTipoDeOs(GerencialFiltroPadraoModel filtro)
        {

            int empresa, revenda;
            GeralUtils geralUtils = new GeralUtils();
            // Splits empresaRevenda as GravaFiltros does, so a read after a write for the same
            // user and branch reaches the same stored entry.
            geralUtils.DesmontaEmpRev(filtro.empresaRevenda, out empresa, out revenda);


            // Returns the stored JSON deserialized as it is, without the empty-object fallback the
            // query routes apply.
            return JsonConvert.DeserializeObject<FiltrosOficinaTipoDeOs>(
                        GerDefault.ObterDefault(empresa, revenda, rota, filtro.codigoUsuario));
        }
    }
}
