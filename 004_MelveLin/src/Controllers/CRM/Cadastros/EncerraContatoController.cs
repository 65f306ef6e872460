/*
 * Backs a screen that lists contacts not yet closed and closes a chosen set of them in one
 * request. ListarContatos returns the rows that match a filter. The client then sends rows of that
 * same DadosEncerraContatoModel type back to FecharContatos together with usuario,
 * descricaoProvidencia and motivoProvidencia, and the string the module returns is sent back. The
 * other actions fill the selectors for revisão type, active users and motivo de providência. Each
 * action passes its input straight to a module and returns 200 with the result, without catching
 * exceptions.
 */
using MelveLin.Controllers;
using MelveLin.Controllers.CRM.Cadastros;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// Paths start with this prefix plus the segment named in each HttpPostBeltaro attribute.
    /// </summary>
    [Route("CRMPlus/EncerraContato")]
    [ApiController]
    public class EncerraContatoController : MelveLinControllerBase<EncerraContatoController>
    {
        #region Métodos

        #region POSTs

        /// <summary>
        /// Busca contatos não fechados de acordo com o filtro passado
        /// </summary>
        /// <param keyword="filtro">Filtro para leitura do contatos</param>
        /// <response code="200">Sucesso na busca dos contatos, retornados os contatos encontrados</response>
        /// <response code="400"> Possíveis erros que podem ocorrer na execução do método</response>
        /// <response code="500"> Internal error</response>
        ///<example>
        ///POST /CRMPlus/EncerraContato/ListarContatos
        /// </example>
        [HttpPostBeltaro("ListarContatos")]
        public ActionResult<List<DadosEncerraContatoModel>> ListarContatos(FiltroEncerraContatoModel filtro)
        {
            // The filter reaches a new EncerraContatoModulo unchanged, and its list is returned as
            // is.
            return Ok(new EncerraContatoModulo().ListarContatos(filtro));
        }

        /// <summary>
        /// Fecha contatos que estavam na lista com os filtros aplicados.
        /// </summary>
        /// <returns>Retorna se fez a operação com ou sem sucesso.</returns>
        /// <response code="200">Sucesso no fechamento dos contatos</response>
        /// <response code="400"> Possíveis erros que podem ocorrer na execução do método</response>
        /// <response code="500"> Internal error</response>
        [HttpPostBeltaro("FecharContatos")]
        public ActionResult<string> FecharContatos([FromBody]List<DadosEncerraContatoModel> registros, int usuario, string descricaoProvidencia, int motivoProvidencia)
        {
            // Only the record list is read from the body. usuario, descricaoProvidencia and
            // motivoProvidencia are simple types, which [ApiController] binds from the query
            // string or the route, so a client must send them outside the JSON.
            return Ok(new EncerraContatoModulo().FecharContatos(registros, usuario, descricaoProvidencia, motivoProvidencia));
        }


        /// <summary>
        /// Método para retornar o tipo de revisão para popular o select de pesquisa. 
        /// </summary>
        /// <param keyword="filtro">Filtro para o seletivo</param>
        /// <response code="200">Sucesso na busca do tipo revisao, retornados os registros encontrados</response>
        /// <response code="400"> Possíveis erros que podem ocorrer na execução do método</response>
        /// <response code="500"> Internal error</response>
        /// <example>
        /// POST /CRMPlus/EncerraContato/SelRegistroTipoRevisao
        /// </example>
        [HttpPostBeltaro("SelRegistroTipoRevisao")]
        public ActionResult<SelRegistro> SelRegistroTipoRevisao(Utils.CNPComponentes.BuscaSelRegistro filtro)
        {
            // Unlike the other selectors, this calls SelRegistroRevisaoServico on the module type
            // itself, so no module instance is created.
            return Ok(OfiRevisaoServicoModulo.SelRegistroRevisaoServico(filtro, true));
        }

        /// <summary>
        /// Método para retornar os usuários para o sel registro. 
        /// </summary>
        /// <param keyword="filtro">Filtro para o seletivo</param>
        /// <response code="200">Sucesso na busca do usuario, retornados os registros encontrados</response>
        /// <response code="400"> Possíveis erros que podem ocorrer na execução do método</response>
        /// <response code="500"> Internal error</response>
        /// <example>
        /// POST /CRMPlus/EncerraContato/SelRegistroUsuario
        /// </example>
        [HttpPostBeltaro("SelRegistroUsuario")]
        public ActionResult<SelRegistro> SelRegistroUsuario(Utils.CNPComponentes.BuscaSelRegistro filtro)
        {
            // Active users are listed with the flags true and false, passed to
            // SelRegistroUsuarioAtivo as they stand.
            return Ok(new GerUsuarioModulo().SelRegistroUsuarioAtivo(filtro, true, false));
        }


        /// <summary>
        /// Método para retornar os motivos de providência para popular os filtros. 
        /// </summary>
        /// <param keyword="filtro">Filtro para o seletivo</param>
        /// <response code="200">Sucesso na busca dos motivos de providência, retornados os registros encontrados</response>
        /// <response code="400"> Possíveis erros que podem ocorrer na execução do método</response>
        /// <response code="500"> Internal error</response>
        /// <example>
        /// POST /CRMPlus/EncerraContato/SelRegistroMotivoProvidencia
        /// </example>
        [HttpPostBeltaro("SelRegistroMotivoProvidencia")]
        public ActionResult<SelRegistro> SelRegistroMotivoProvidencia(GerMotivoSelRegistro filtro)
        {
            // Options come from SelRegistroMotivoW with the flag false; this request uses its own
            // GerMotivoSelRegistro model rather than BuscaSelRegistro.
            return Ok(new GerMotivoModulo().SelRegistroMotivoW(filtro, false));
        }
        #endregion

        #endregion
    }
}
