#region << Using's >>
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Oficina.Gestao.Modulos;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
#endregion

namespace MelveLin.Controllers.Oficina.Gestao
{
    /// <summary>
    /// Classe controller de RennotiaKpiFabrica
    /// </summary>
    [Route("Oficina/Gestao/RennotiaKpiFabrica")]
    [ApiController]
    public class RennotiaKpiFabricaController : ControllerBase
    {
        /// <summary>
        /// Rota do Controller
        /// </summary>
        private const string rota = "Oficina/Gestao/RennotiaKpiFabrica";

        #region Declaração de modulos
        /// <summary>
        /// Módulo
        /// </summary>
        private readonly RennotiaKpiFabricaModulo modulo = new RennotiaKpiFabricaModulo();
        #endregion

        #region << CRUD PADRÃO >>

        #region << Lista Registros >>

        /// <summary>
        /// Listar todos os Registros
        /// </summary>
        /// <response code="200">Listar todos os Registros</response>
        /// <response code="500">Erro interno do servidor</response>
        [HttpGet, Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaKpiFabricaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RennotiaKpiFabricaModel>> ListaRegistrosRennotiaKpiFabrica()
        {
            // Every action uses this same shape: the module call runs inside try, and any
            // exception is turned into an HTTP response rather than escaping to the framework's
            // error pipeline.
            try
            {
                // The module builds the whole list; this action adds no filter and no paging, so
                // the response holds every factory KPI record.
                return Ok(modulo.ObterListaRennotiaKpiFabrica());
            }
            catch (Exception error)
            {
                // RetornaMensagemDeErro decides the status code and body for the error; this is
                // how a 412 for an identifier mismatch reaches the caller alongside the 500 case.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                // When the error model carries no status code, 500 is used, so an unclassified
                // failure always produces a server error response.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Obtem Registro >>

        /// <summary>
        /// Retorna o registro com as informações do identificador solicitado
        /// </summary>
        /// <param name="Identificador">Identificador da entidade solicitada</param>
        /// <response code="200">Retorna o registro com as informações do identificador solicitado</response>
        /// <response code="500">Erro interno do servidor</response>
        [HttpPost, Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(RennotiaKpiFabricaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RennotiaKpiFabricaModel> ObtemRegistroRennotiaKpiFabrica(RennotiaKpiFabricaBaseModel Identificador)
        {
            try
            {
                // The identifier arrives in a POST body rather than the route, so a lookup by a
                // composite key does not need a route segment for each field.
                return Ok(modulo.ObterRegistroRennotiaKpiFabrica(Identificador));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Cria Registro >>

        /// <summary>
        /// Cria um novo registro com os dados informados
        /// </summary>
        /// <param name="Registro">Modelo criado com os dados a serem inseridos</param>
        /// <response code="200">Caso o registro seja inserido corretamente ele retornará o identificador do novo registro</response>
        /// <response code="500">Erro interno do servidor</response>
        /// <response code="412">Caso ocorra algum erro de comparação no campo identificador</response>
        [HttpPost, Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroRennotiaKpiFabrica(RennotiaKpiFabricaModel Registro)
        {
            try
            {
                // The 200 body is whatever string the module returns for the insert; callers rely
                // on it to learn the new record's identifier.
                return Ok(modulo.CriaRegistroRennotiaKpiFabrica(Registro));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Altera Registro >>

        /// <summary>
        /// Altera as informações do registro informado pelo identificador com os dados informados
        /// </summary>
        /// <param name="Registro">Modelo com os novos dados a serem alterados e o modelo identificador do registro</param>
        /// <response code="200">Caso o registro seja alterado corretamente ele retornará uma mensagem de alteração do registro</response>
        /// <response code="500">Erro interno do servidor</response>
        /// <response code="412">Caso ocorra algum erro de comparação no campo identificador</response>
        [HttpPut, Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroRennotiaKpiFabrica(RennotiaKpiFabricaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries two parts: the new data and the identifier of the row to
                // change. They are passed separately so the module can compare them and reject a
                // mismatch.
                return Ok(modulo.AlteraRegistroRennotiaKpiFabrica(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Exclui Registro >>

        /// <summary>
        /// Exclui um registro com os dados informados no identificador
        /// </summary>
        /// <param name="CodKpiFab">Identificador do registro a ser excluido</param>
        /// <response code="200">Caso o registro seja excluido corretamente ele retornará uma mensagem de exclusão de registro</response>
        /// <response code="500">Erro interno do servidor</response>
        /// <response code="412">Caso ocorra algum erro de comparação no campo identificador</response>
        [HttpDelete, Route("ExcluiRegistro/{CodKpiFab}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroRennotiaKpiFabrica(int CodKpiFab)
        {
            try
            {
                // A factory KPI is keyed by CodKpiFab alone, so the route takes a single integer;
                // a non-integer segment fails routing before this action runs.
                return Ok(modulo.ExcluiRegistroRennotiaKpiFabrica(CodKpiFab));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Seleção Zoom >>
        /// <summary>
        /// Retorna os dados referentes a tela de consulta
        /// </summary>
        /// <response code="200">Retorna os dados referentes a tela de consulta</response>
        /// <response code="500">Erro interno do servidor</response>
        [HttpGet, Route("SelRegistro")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistro()
        {
            try
            {
                // Provides the data for the lookup (zoom) screen; it takes no parameters because
                // factory KPIs are not scoped to a company or dealership.
                return Ok(modulo.SelRegistro());
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #endregion
    }
}
