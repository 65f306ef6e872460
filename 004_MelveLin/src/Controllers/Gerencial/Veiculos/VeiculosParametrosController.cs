/*
 * Saves and loads the shared vehicle parameter filters and offers a department lookup for filling
 * them. What is saved under rota is later read by the model and proposal queries, which repeat the
 * same literal route string as their lookup key.
 */
using System;

using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;

using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Gerencial.Veiculos;
using MelveLin.DTO.Models.Gerencial;


namespace MelveLin.Controllers.Gerencial.Veiculos
{
    [ApiController, Route(rota)]
    public class VeiculosParametrosController : ControllerBase
    {
        /// <summary>
        /// Other controllers read these filters by repeating this literal, so any change must be
        /// made in those copies as well.
        /// </summary>
        public const string rota = "ConsultaGerencial/Veiculos/Parametros";

        [AcceptVerbsAttribute("POST"), Route("GravaFiltros")]
        public bool GravaFiltrosVeiculosParametros(GravaFiltrosParametros filtro)
        {
            // Same first-dot split as the other filter endpoints: "3.12" gives codigoEmpresa 3 and
            // codigoRevenda 12.
            int codigoEmpresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
            int codigoRevenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));

            // Null properties are left out of the saved JSON, so they fall back to
            // FiltrosVeiculoParametros defaults when the queries read NovoUsado, DeptoVeiculo and
            // the other settings.
            return GerDefault.GravaDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.veiculoParametros, new JsonSerializerSettings { NullValueHandling=NullValueHandling.Ignore}), 0);
        }

        [AcceptVerbsAttribute("POST"), Route("ObterFiltros")]
        public FiltrosVeiculoParametros ObterFiltrosVeiculosParametros(GerencialFiltroPadraoModel filtro)
        {
            int codigoEmpresa = int.Parse(filtro.empresaRevenda.Substring(0, filtro.empresaRevenda.IndexOf(".")));
            int codigoRevenda = int.Parse(filtro.empresaRevenda.Substring(filtro.empresaRevenda.IndexOf(".") + 1, filtro.empresaRevenda.Length - (filtro.empresaRevenda.IndexOf(".") + 1)));

            return JsonConvert.DeserializeObject<FiltrosVeiculoParametros>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario, 0));
        }

        [AcceptVerbsAttribute("POST"), Route("SelecionarDepartamento")]
        public SelRegistro SelecionarDepartamentoVeiculosParametros(MelveLin.Geral.GerDepartamento departamento)
        {
            // Builds the department lookup with arguments 0 and true and executes it before
            // handing it back.
            var resultadoSelecao = MelveLin.Geral.GerDepartamento.SelRegistroGerDepartamento(departamento, 0, true);
            resultadoSelecao.execute();

            return resultadoSelecao;
        }
    }
}
