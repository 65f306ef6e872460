/*
 * Serves the mechanic section of the workshop (Oficina) management dashboard over POST. Both query
 * actions follow the same path: split the request's branch code into company and dealer codes,
 * load the user's saved mechanic filters and the shared workshop parameters as JSON defaults, read
 * the dealer's brand, call OficinaMecanicoModulo, and map each DataTable row by column name into a
 * model. GravaFiltros and ObterFiltros write and read the saved mechanic filters under the route
 * string. The query actions therefore always run with whatever was last saved for that company,
 * dealer and user.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Gerencial.Modulos.Oficina;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.Controllers.Gerencial.Oficina
{
    [Route("ConsultaGerencial/Oficina/Mecanico")]
    [ApiController]
    public class OficinaMecanicoController : ControllerBase
    {
        /// <summary>
        /// Serves both as the URL prefix and as the GerDefault key under which this user's filters
        /// are stored; changing it means filters saved under the old value are no longer read.
        /// </summary>
        const string rota = "ConsultaGerencial/Oficina/Mecanico";

        /// <summary>
        /// Consulta gerencial de Mecanico do Módulo Oficina conforme parâmetros enviados por POST.
        /// </summary>
        /// <param name="consultaGerencialConsulta">Objeto gerencial de parâmetros para realizar a consulta</param>
        /// <returns>Retorna os valores obtidos na consulta para serem exibidos no dashboard gerencial.</returns>
        [HttpPost]
        [Route("")]
        public List<OficinaMecanicoModel> ConsultaOficinaMecanico(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            int codigoEmpresa, codigoRevenda;
            // DesmontaEmpRev fills both codes from codigoFilial; they are used only to find the
            // stored defaults and the brand, and are not passed to the module.
            new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out codigoEmpresa, out codigoRevenda);

            // Saved filters are JSON text. When deserialization yields null, the checks below
            // substitute new instances, so the property reads in the module call never hit a null
            // object.
            FiltrosOficinaMecanico filtros = JsonConvert.DeserializeObject<FiltrosOficinaMecanico>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, consultaGerencialConsulta.codigoUsuario));
            // This key must match the literal used by OficinaParametrosController, which is where
            // the departamentos list is saved.
            FiltrosOficinaParametros filtrosParametros = JsonConvert.DeserializeObject<FiltrosOficinaParametros>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Oficina/Parametros", consultaGerencialConsulta.codigoUsuario));
            if (filtros == null)
                filtros = new FiltrosOficinaMecanico();
            if (filtrosParametros == null)
                filtrosParametros = new FiltrosOficinaParametros();

            // Reads the MARCA column from the first GER_REVENDA row matching this company and
            // dealer. Because Rows[0] is indexed directly, the lookup needs at least one such row.
            string marca = new FuncoesGerais().BuscaParametros(new[] { "MARCA" }, "GER_REVENDA", "EMPRESA = " + codigoEmpresa, " REVENDA = " + codigoRevenda).Tables[0].Rows[0]["MARCA"].ToString();

            // No type argument is passed here, so the module's default query variant runs; the
            // HorasVendidasPendentes action makes the same call with OficinaMecanicoTipo.HVP. The
            // request's empresaRevenda is passed unchanged, while the three flags come from the
            // saved defaults.
            System.Data.DataTable consulta = new OficinaMecanicoModulo().ConsultaOficinaMecanico(
                consultaGerencialConsulta.dataInicio,
                consultaGerencialConsulta.dataFim,
                consultaGerencialConsulta.empresaRevenda,
                filtros.naoSubtrairValFranquiaItens,
                filtros.considerarSomentOsFaturadas,
                filtrosParametros.departamentos,
                filtros.considerarVendasInternas,
                marca); ;

            // Retornando objeto
            List<OficinaMecanicoModel> lista = new List<OficinaMecanicoModel>();
            // Columns are read by name, so every listed column must exist in the result or the
            // DataRow indexer throws. Numeric values pass through their string form into the ToInt
            // and ToFloat extensions.
            foreach (System.Data.DataRow dr in consulta.Rows)
            {
                lista.Add(new OficinaMecanicoModel
                {
                    tipo = dr["TIPO"].ToString().ToInt(),
                    mecanico = dr["MECANICO"].ToString(),
                    horasFatAcu = dr["HORAS_FAT_ACU"].ToString().ToFloat(),
                    horasFatDia = dr["HORAS_FAT_DIA"].ToString().ToFloat(),
                    horasFatTot = dr["HORAS_FAT_TOT"].ToString().ToFloat(),
                    horasTrabalhada = dr["HORAS_TRABALHADA"].ToString().ToFloat(),
                    horasParada = dr["HORAS_PARADA"].ToString().ToFloat(),
                    horasAgendada = dr["HORAS_AGENDADA"].ToString().ToFloat(),
                    horasEmservico = dr["HORAS_EMSERVICO"].ToString().ToFloat(),
                    vlrFatAcu = dr["VLR_FAT_ACU"].ToString().ToFloat(),
                    vlrFatDia = dr["VLR_FAT_DIA"].ToString().ToFloat(),
                    vlrFatTot = dr["VLR_FAT_TOT"].ToString().ToFloat(),
                    vlrHoraFat = dr["VLR_HORA_FAT"].ToString().ToFloat(),
                    vlrParada = dr["VLR_PARADA"].ToString().ToFloat(),
                    vlrAgendada = dr["VLR_AGENDADA"].ToString().ToFloat(),
                    vlrEmservico = dr["VLR_EMSERVICO"].ToString().ToFloat(),
                    _Ordemlinha = dr["_ORDEMLINHA"].ToString(),
                    vlrPeca = dr["VLR_PECA"].ToString().ToFloat(),
                    ticketMedio = dr["TICKET_MEDIO"].ToString().ToFloat(),
                    qtdTotal = dr["QTD_TOTAL"].ToString().ToInt(),
                    ticketMediop = dr["TICKET_MEDIOP"].ToString().ToFloat()
                });
            }

            // With mock set, an empty result is replaced by one default-valued model so the caller
            // still receives a row. Non-empty results are returned unchanged whatever the flag.
            if (mock && lista.Count == 0)
            {
                lista.Add(new OficinaMecanicoModel());
            }

            return lista;
        }

        /// <summary>
        /// Consulta gerencial de Mecanico do Módulo Oficina conforme parâmetros enviados por POST.
        /// </summary>
        /// <param name="consultaGerencialConsulta">Objeto gerencial de parâmetros para realizar a consulta</param>
        /// <returns>Retorna os valores obtidos na consulta para serem exibidos no dashboard gerencial.</returns>
        [HttpPost]
        [Route("HorasVendidasPendentes")]
        public List<OficinaMecanicoHorasVendidasPendentesModel> ConsultaOficinaMecanicoHorasVendidasPendentes(GerencialConsultaModel consultaGerencialConsulta)
        {
            int codigoEmpresa, codigoRevenda;
            new GeralUtils().DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out codigoEmpresa, out codigoRevenda);

            // Loads the same saved filters and parameters as the main query, so both actions run
            // with identical flags and departments.
            FiltrosOficinaMecanico filtros = JsonConvert.DeserializeObject<FiltrosOficinaMecanico>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, consultaGerencialConsulta.codigoUsuario));
            FiltrosOficinaParametros filtrosParametros = JsonConvert.DeserializeObject<FiltrosOficinaParametros>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, "ConsultaGerencial/Oficina/Parametros", consultaGerencialConsulta.codigoUsuario));
            if (filtros == null)
                filtros = new FiltrosOficinaMecanico();
            if (filtrosParametros == null)
                filtrosParametros = new FiltrosOficinaParametros();

            string marca = new FuncoesGerais().BuscaParametros(new[] { "MARCA" }, "GER_REVENDA", "EMPRESA = " + codigoEmpresa, " REVENDA = " + codigoRevenda).Tables[0].Rows[0]["MARCA"].ToString();

            // This is the same module call as the main query plus OficinaMecanicoTipo.HVP. Rows
            // from it are read only for TIPO, CATEGORIA, QTD_HORAS, VLR_HORAS and _ORDEMLINHA.
            System.Data.DataTable consulta = new OficinaMecanicoModulo().ConsultaOficinaMecanico(
                consultaGerencialConsulta.dataInicio,
                consultaGerencialConsulta.dataFim,
                consultaGerencialConsulta.empresaRevenda,
                filtros.naoSubtrairValFranquiaItens,
                filtros.considerarSomentOsFaturadas,
                filtrosParametros.departamentos,
                filtros.considerarVendasInternas,
                marca,
                OficinaMecanicoModulo.OficinaMecanicoTipo.HVP);

            // Retornando objeto
            List<OficinaMecanicoHorasVendidasPendentesModel> lista = new List<OficinaMecanicoHorasVendidasPendentesModel>();
            foreach (System.Data.DataRow dr in consulta.Rows)
            {
                lista.Add(new OficinaMecanicoHorasVendidasPendentesModel
                {
                    tipo = dr["TIPO"].ToString().ToInt(),
                    categoria = dr["CATEGORIA"].ToString(),
                    qtdHoras = dr["QTD_HORAS"].ToString().ToFloat(),
                    vlrHoras = dr["VLR_HORAS"].ToString().ToFloat(),
                    _Ordemlinha = dr["_ORDEMLINHA"].ToString()
                });
            }

            // Unlike the main query, this action has no mock fallback, so an empty result returns
            // an empty list.
            return lista;
        }

        /// <summary>
        /// Stores only filtro.oficinaMecanico as JSON under the route key for the split company,
        /// dealer and user. Null properties are omitted, and the bool from GravaDefault is returned
        /// as is.
        /// </summary>
        [HttpPost]
        [Route("GravaFiltros")]
        public bool GravaFiltrosOficinaMecanico(GravaFiltrosOficinaMecanico filtro)
        {
            int codigoEmpresa, codigoRevenda;
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out codigoEmpresa, out codigoRevenda);

            return GerDefault.GravaDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.oficinaMecanico, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        [HttpPost]
        [Route("ObterFiltros")]
        public FiltrosOficinaMecanico ObterFiltrosOficinaMecanico(GerencialFiltroPadraoModel filtro)
        {
            int codigoEmpresa, codigoRevenda;
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out codigoEmpresa, out codigoRevenda);

            // There is no null fallback here: if nothing usable is stored, the response body is
            // null rather than a default filter object.
            return JsonConvert.DeserializeObject<FiltrosOficinaMecanico>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario));
        }
    }
}
