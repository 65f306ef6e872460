/*
 * Handles the establishment records that belong to a bank, under
 * Financeiro/Cadastro/FinBancoEstabelecimento, with list, fetch, create, change and delete
 * actions. A record is keyed by empresa, revenda, banco and a string estabelecimento. List and
 * delete take these keys from the path, and the other actions take them from a JSON body. Every
 * action forwards to one FinBancoEstabelecimentoModulo and maps exceptions through
 * ExceptionManager.RetornaMensagemDeErro, using 500 when no status code comes back.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Financeiro
{
    [Route(rota)]
    [ApiController]
    public class FinBancoEstabelecimentoController : ControllerBase
    {
        /// <summary>
        /// Built with each controller instance, so requests do not share a module object under the
        /// default per-request controller activation.
        /// </summary>
        private readonly FinBancoEstabelecimentoModulo modulo = new FinBancoEstabelecimentoModulo();
        /// <summary>
        /// A const because the class Route attribute needs a compile-time constant.
        /// </summary>
        private const string rota = "Financeiro/Cadastro/FinBancoEstabelecimento";

        #region [ Métodos HTTP ]

        #region [ Acoes ]

        /// <summary>
        /// Lists the entries for one bank; for example, GET .../Lista/1/2/15 passes Empresa=1,
        /// Revenda=2 and Banco=15 to the module.
        /// </summary>
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}/{Banco}")]
        [ProducesResponseType(200, Type = typeof(List<FinBancoEstabelecimentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinBancoEstabelecimentoModel>> ListaRegistrosFinBancoEstabelecimento(int Empresa, int Revenda, int Banco)
        {
            try
            {
                return Ok(modulo.ObterListaFinBancoEstabelecimento(Empresa, Revenda, Banco));
            }
            catch (Exception ex) 
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        /// <summary>
        /// The lookup argument is a whole FinBancoEstabelecimentoModel from the body, the same type
        /// that CriaRegistro accepts.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(FinBancoEstabelecimentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinBancoEstabelecimentoModel> ObtemRegistroFinBancoEstabelecimento(FinBancoEstabelecimentoModel Registro)
        {
            try
            {
                return Ok(modulo.ObterRegistroFinBancoEstabelecimento(Registro));
            }
            catch (Exception ex) 
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the module's string result as the 200 body, and any exception from the module
        /// goes to the shared catch.
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroFinBancoEstabelecimento(FinBancoEstabelecimentoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroFinBancoEstabelecimento(Registro));
            }
            catch (Exception ex) 
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Unlike the bank controller, this passes the wrapper whole to the module rather than
        /// splitting it into new data and key here.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroFinBancoEstabelecimento(AlterarFinBancoEstabelecimentoModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroFinBancoEstabelecimento(Registro));
            }
            catch (Exception ex) 
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Estabelecimento binds as a string, so any segment text is accepted, while Empresa,
        /// Revenda and Banco must parse as int.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Banco}/{Estabelecimento}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroFinBancoEstabelecimento(int Empresa, int Revenda, int Banco, string Estabelecimento)
        {
            try
            {
                // The four path values reach the module unchanged; for example, .../1/2/15/A
                // passes Estabelecimento "A".
                return Ok(modulo.ExcluiRegistroFinBancoEstabelecimento(Empresa, Revenda, Banco, Estabelecimento));
            }
            catch (Exception ex) 
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // As in the other actions, a null StatusCode from the error mapper falls back to
                // 500.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        
        #endregion [ Acoes ]

        #endregion [ Métodos HTTP ]
    }
}
