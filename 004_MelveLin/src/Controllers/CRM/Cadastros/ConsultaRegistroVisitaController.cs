/*
 * Serves the visit-record query screen. One action searches visit records with a filter model, one
 * returns the data for a single selection, and the rest build option lists for the screen's filter
 * fields. Every action creates a fresh module for that call, passes the request straight through
 * with fixed flag values, and wraps the result in 200. No action catches exceptions; the
 * class-level DefaultExceptionHandler filter receives them. The actions keep no state, so they can
 * be called in any order.
 */
using MelveLin.Controllers;
using MelveLin.DTO.Models.CRM;
using MelveLin.Filters;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Modulos.CRM.Cadastros;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.Faturamento.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// All paths of this controller start with this prefix; each action appends the segment named
    /// in its HttpPostBeltaro attribute, as the examples show.
    /// </summary>
    [Route("CRMPlus/RegistroVisita/ConsultaRegistroVisita")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class ConsultaRegistroVisitaController : MelveLinControllerBase<ConsultaRegistroVisitaController>
    {
        #region Métodos

        #region POSTS

        /// <summary>
        /// Método para retornar os dados do registro de visita.
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/Procurar
        /// </example>
        /// <param keyword="request">Filtros para serem aplicados na consulta.</param>
        /// <returns>Model de registro de visita.</returns>
        [HttpPostBeltaro("Procurar")]
        public ActionResult<List<RegistroVisitaModel>> Procurar(FiltroConsultaRegistroVisitaModel request)
        {
            // The filter model goes to the module unchanged, and whatever list it produces is
            // returned; an empty result still answers 200.
            return Ok(new ConsultaRegistroVisitaModulo().Procurar(request));
        }


        /// <summary>
        /// Método responsável por retornas os dados de registro de visita para uma seleção especifica
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/DadosVisita
        /// </example>
        [HttpPostBeltaro("DadosVisita")]
        public ActionResult<DadosRegistrVisita> DadosVisita(int empresa, int revenda, long contato, int cliente, int? vendedor)
        {
            // The identifying values are separate simple parameters, not a body model, so under
            // [ApiController] binding they are read from the route or the query string. vendedor
            // is nullable and is passed as null when the request leaves it out.
            return Ok(new ConsultaRegistroVisitaModulo().DadosRegistro(empresa, revenda, contato, cliente, vendedor));
        }

        /// <summary>
        /// Método responsável por montar as opções de revendas para os filtros.
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroEmpresaRevenda
        /// </example>
        /// <param keyword="request">Filtros para busca do seletivo.</param>
        /// <returns>Resultado busca do seletivo de empresa e reveda.</returns>
        [HttpPostBeltaro("SelRegistroEmpresaRevenda")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroEmpresaRevenda(SelRegistroRevendaSimplificadoRequest request)
        {
            // The request and the flag true go to SelRegistroRevendaSimplificado, and its result
            // is returned as built.
            return Ok(new GerRevendaModulo().SelRegistroRevendaSimplificado(request, true));
        }


        /// <summary>
        /// Método responsável por montar as opções de vendedores para os filtros.
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroVendedor
        /// </example>
        /// <param keyword="request">Filtros para busca do seletivo.</param>
        /// <returns>Resultado busca do seletivo de vendedor.</returns>
        [HttpPostBeltaro("SelRegistroVendedor")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroVendedor(SelRegistroVendedorRegistroVisitaModel request)
        {
            // Vendedor options come from the user module, with the flag set to true as for the
            // Empresa and Revenda selector.
            return Ok(new GerUsuarioModulo().SelRegistroVendedorEmpresaRevenda(request, true));
        }

        /// <summary>
        /// Método responsável por montar as opções de regiões para os filtros.
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroRegiao
        /// </example>
        /// <param keyword="request">Filtros para busca do seletivo.</param>
        /// <returns>Resultado busca do seletivo de região.</returns>
        [HttpPostBeltaro("SelRegistroRegiao")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroRegiao(SelRegistroFatRegiaoVendedorModel request)
        {
            // Called with the flag false, unlike most selectors in this class.
            return Ok(new FatRegiaoVendedorModulo().SelRegistroRegiao(request, false));
        }

        /// <summary>
        /// Método responsável por montar as opções de região de venda para os filtros.
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroRegiaoVenda
        /// </example>
        /// <param keyword="request">Filtros para busca do seletivo.</param>
        /// <returns>Resultado busca do seletivo de região.</returns>
        [HttpPostBeltaro("SelRegistroRegiaoVenda")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroRegiaoVenda(SelRegistroFatRegiaoVendedorModel request)
        {
            // Makes exactly the same call as SelRegistroRegiao, with the same request type and
            // flag, so both endpoints return the same options for the same request.
            return Ok(new FatRegiaoVendedorModulo().SelRegistroRegiao(request, false));
        }

        /// <summary>
        /// Método responsável por montar as opções de ramo de atividade para o filtro.
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroRamoAtividade
        /// </example>
        /// <param keyword="request">Filtros para busca do seletivo.</param>
        /// <returns>Resultado busca do seletivo de ramo de atividade.</returns>
        [HttpPostBeltaro("SelRegistroRamoAtividade")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroRamoAtividade(SelRegistroCacRamoAtividadeModel request)
        {
            // Ramo options are built from the request by CacRamoAtividadeModulo with the flag
            // true.
            return Ok(new CacRamoAtividadeModulo().SelRegistroCacRamoAtividade(request, true));
        }

        /// <summary>
        /// Método responsável por montar as opções de sub ramo de atividade para o filtro.
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroSubRamoAtividade
        /// </example>
        /// <param keyword="request">Filtros para busca do seletivo.</param>
        /// <returns>Resultado busca do seletivo de sub ramo de atividade.</returns>
        [HttpPostBeltaro("SelRegistroSubRamoAtividade")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroSubRamoAtividade(SelRegistroSubRamoAtividadeModel request)
        {
            // The sub-ramo selector takes its own request model, which goes unchanged to
            // CacSubRamoAtividadeModulo with the flag true.
            return Ok(new CacSubRamoAtividadeModulo().SelRegistroCacSubRamoAtividade(request, true));
        }


        /// <summary>
        /// Método responsável por montar as opções de marca de veículos para o filtro.
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroMarca
        /// </example>
        /// <param keyword="request">Filtros para busca do seletivo.</param>
        /// <returns>Resultado busca do seletivo de marca.</returns>
        [HttpPostBeltaro("SelRegistroMarca")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroMarca(GerMarcaModulo request)
        {
            // The bound request is itself a GerMarcaModulo, and it is handed to a second, newly
            // created GerMarcaModulo together with the fixed values false and true.
            return Ok(new GerMarcaModulo().SelRegistroMarca(request, false, true));
        }

        /// <summary>
        /// Método responsável por montar as opções de modelos de veículos para o filtro.
        /// </summary>
        /// <example>
        /// POST /CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroModelo
        /// </example>
        /// <param keyword="request">Filtros para busca do seletivo.</param>
        /// <returns>Resultado busca do seletivo de modelo.</returns>
        [HttpPostBeltaro("SelRegistroModelo")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroModelo(SelRegistroModeloRequest request)
        {
            // The request goes to the model module with 1 and true as fixed arguments; no value in
            // the request changes them.
            return Ok(new VeiModeloModulo().SelRegistroModelo(request, 1, true));
        }
        #endregion

        #endregion
    }
}
