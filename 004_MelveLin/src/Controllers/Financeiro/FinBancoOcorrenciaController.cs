/*
 * Exposes HTTP endpoints to list, read, create, update and delete bank occurrence records, plus
 * two selection lookups. Each record action passes its route values or request body straight to
 * the module held in the modulo field and wraps the result in a 200 response. If that call throws,
 * the exception goes to ExceptionManager.RetornaMensagemDeErro, and the status code and value it
 * returns become the response. The two lookup actions build a SelRegistro object, call execute on
 * it and return it as the body.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro;
using MelveLin.Financeiro.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Geral;

namespace MelveLin.Controllers.Financeiro
{
    /// <summary>
    /// The rota constant supplies the base path, so every action route below is appended to it.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class FinBancoOcorrenciaController : ControllerBase
    {
        #region Declaracao de campos
        private const string rota = "Financeiro/Cadastro/BancoOcorrencia";

        /// <summary>
        /// Created inline with the controller; with ASP.NET Core's default per-request controller
        /// activation, this field is not shared between requests.
        /// </summary>
        readonly FinBancoOcorrenciaModulo modulo = new();
        #endregion

        #region Rotas comuns
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Banco"></param>
        /// <response code="200">Sucesso.</response>
        /// <response code="412">Erro de validação.</response>
        /// <response code="500">Erro interno.</response>
        [Route("Lista/{Empresa}/{Revenda}/{Banco}")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<FinBancoOcorrenciaSelecaoResponse>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinBancoOcorrenciaSelecaoResponse>> ListaRegistrosFinBancoOcorrencia(int Empresa, int Revenda, int Banco)
        {
            // Every record action uses the same try/catch shape, so all of them report failures in
            // the same way.
            try
            {
                // The three path segments are passed to the module unchanged and in order; the
                // list it returns becomes the 200 body.
                return Ok(modulo.ObterListaFinBancoOcorrencia(Empresa, Revenda, Banco));
            }
            catch (Exception ex)
            {
                var exMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the error manager gives no StatusCode, the response falls back to 500;
                // otherwise its code, such as the documented 412 for validation errors, is used
                // with its Value as the body.
                return StatusCode(exMessage.StatusCode ?? 500, exMessage.Value);
            }
        }

        /// <summary>
        /// Retorna o registro de Banco Ocorrencia selecionado
        /// </summary>
        /// <param name="Identificador"></param>
        /// <returns></returns>
        [Route("ObtemRegistro")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(FinBancoOcorrenciaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinBancoOcorrenciaModel> ObtemRegistroFinBancoOcorrencia(FinBancoOcorrenciaBaseModel Identificador)
        {
            try
            {
                // The identifier arrives in a POST body rather than in the path, and it is
                // forwarded as a whole to the module.
                return Ok(modulo.ObterRegistroFinBancoOcorrencia(Identificador));
            }
            catch (Exception ex)
            {
                var exMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exMessage.StatusCode ?? 500, exMessage.Value);
            }
        }

        /// <summary>
        /// Cria registro de Banco Ocorrencia selecionado
        /// </summary>
        /// <param name="Registro"></param>
        /// <returns></returns>
        [Route("CriaRegistro")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroFinBancoOcorrencia(FinBancoOcorrenciaModel Registro)
        {
            try
            {
                // The string produced by the module becomes the 200 body.
                return Ok(modulo.CriaRegistroFinBancoOcorrencia(Registro));
            }
            catch (Exception ex)
            {
                var exMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exMessage.StatusCode ?? 500, exMessage.Value);
            }
        }

        /// <summary>
        /// Altera registro de Banco Ocorrencia selecionado.
        /// </summary>
        /// <param name="Registro"></param>
        /// <returns></returns>
        [Route("AlteraRegistro")]
        [HttpPut]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroFinBancoOcorrencia(FinBancoOcorrenciaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper is split here: the new data goes first and the identifier
                // second, so the module gets the replacement values and the key of the target
                // record as separate arguments.
                return Ok(modulo.AlteraRegistroFinBancoOcorrencia(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var exMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exMessage.StatusCode ?? 500, exMessage.Value);
            }
        }

        /// <summary>
        /// Exclui registro de Banco Ocorrencia selecionado
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Banco"></param>
        /// <param name="Ocorrencia"></param>
        /// <param name="Motivo"></param>
        /// <param name="TipoAcao"></param>
        /// <returns></returns>
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Banco}/{Ocorrencia}/{Motivo}/{TipoAcao}")]
        [HttpDelete]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroFinBancoOcorrencia(int Empresa, int Revenda, int Banco, string Ocorrencia, string Motivo, int TipoAcao)
        {
            try
            {
                // All six values come from the path, including the string segments Ocorrencia and
                // Motivo and the TipoAcao code, which is forwarded as given.
                return Ok(modulo.ExcluiRegistroFinBancoOcorrencia(Empresa, Revenda, Banco, Ocorrencia, Motivo, TipoAcao));
            }
            catch (Exception ex)
            {
                var exMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exMessage.StatusCode ?? 500, exMessage.Value);
            }
        }


        #region Rotinas auxiliares

        /// <summary>
        /// Busca os Departamentos gerais
        /// </summary>
        /// <returns></returns>
        [Route("SelRegistroDepartamento")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObtemSelRegistroDepartamento(GerDepartamento buscaSelRegistro)
        {
            try
            {
                // The posted GerDepartamento serves as the search filter; the values 3 and false
                // are passed to the static builder as they are.
                var sel = GerDepartamento.SelRegistroGerDepartamento(buscaSelRegistro, 3, false);
                // execute runs before the return, so the serialized object shows its state after
                // execution.
                sel.execute();
                return Ok(sel);
            }
            catch (Exception ex)
            {
                var exMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exMessage.StatusCode ?? 500, exMessage.Value);
            }
        }

        /// <summary>
        /// Unlike the other actions, this one has no try/catch, so its exceptions are not mapped
        /// through RetornaMensagemDeErro and reach the framework's own error handling instead.
        /// </summary>
        [Route("SelRegistroOrigem")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrigem(FinOrigemModulo pFiltro)
        {
            // Only Empresa, Revenda and Selecionados are read from the body. Selecionados is
            // reached through an explicit cast to BuscaSelRegistro, and a new FinOrigemModulo runs
            // the selection.
            SelRegistro pSel = new FinOrigemModulo().SelecionarFinOrigem(pFiltro.Empresa, pFiltro.Revenda, ((BuscaSelRegistro)pFiltro).Selecionados, false, 3, "");
            // As with the department lookup, the object is executed before it is sent back.
            pSel.execute();
            // The SelRegistro is returned directly, and ActionResult<T>'s implicit conversion
            // turns it into a 200 response with the object as its body.
            return pSel;
        }
        #endregion Rotinas auxiliares

        #endregion Fim - Rotas comuns
    }
}
