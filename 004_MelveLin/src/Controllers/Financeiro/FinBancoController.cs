/*
 * Serves bank registration under Financeiro/Cadastro/Banco: list, fetch, create, change and delete
 * bank records keyed by empresa, revenda and banco. It also offers read-only lookups for cheque
 * form covers, card layout options, bank parameters and reconciliation combos. Each action
 * forwards its bound inputs to one of three module fields and wraps the result in 200 OK. Every
 * action shares the same catch block, which asks ExceptionManager.RetornaMensagemDeErro for a
 * status code and body and uses 500 when the code is null. The 412 entries in ProducesResponseType
 * only describe responses for the API docs, and no action here produces 412 itself.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using MelveLin.Geral.Modulos.Cadastro;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Financeiro
{
    [Route(rota)]
    [ApiController]
    public class FinBancoController : ControllerBase
    {
        /// <summary>
        /// All three modules are field initializers, so a fresh set is built with each controller
        /// instance, which ASP.NET Core creates per request by default.
        /// </summary>
        private readonly FinBancoModulo modulo = new FinBancoModulo();
        /// <summary>
        /// Typed ManutencaoUsuarioAcessoMenuModulo and used only by the cheque form cover action
        /// below.
        /// </summary>
        private readonly ManutencaoUsuarioAcessoMenuModulo moduloCheque = new ManutencaoUsuarioAcessoMenuModulo();
        private readonly FinLayoutCartaoModulo moduleLayoutCartaoDeCredito = new FinLayoutCartaoModulo();
        /// <summary>
        /// A const so it can feed the class Route attribute, which needs a compile-time constant.
        /// </summary>
        private const string rota = "Financeiro/Cadastro/Banco";

        #region [ Métodos HTTP ]

        #region [ Finbanco ]

        /// <summary>
        /// Empresa and Revenda bind from the route segments by name; for example, GET .../Lista/1/2
        /// passes Empresa=1 and Revenda=2 to ObterListaSelecao.
        /// </summary>
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FinBancoSelecaoResponse>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinBancoSelecaoResponse>> ListaRegistrosFinBanco(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaSelecao(Empresa, Revenda));
            }
            catch (Exception ex) 
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        /// <summary>
        /// The lookup key is read from the JSON request body as a FinBancoBaseModel, unlike the
        /// route-bound keys of Lista and ExcluiRegistro.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(FinBancoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinBancoModel> ObtemRegistroFinBanco(FinBancoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroFinBanco(Identificador));
            }
            catch (Exception ex) 
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the module's string result as the 200 body, and any exception thrown by the
        /// module goes through the shared catch.
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroFinBanco(FinBancoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroFinBanco(Registro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Hands the module the new data and the key of the record to change as separate arguments,
        /// both taken from the one request body.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroFinBanco(FinBancoEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroFinBanco(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex) 
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// All three key parts come from the path; for example, DELETE .../ExcluiRegistro/1/2/15
        /// passes Empresa=1, Revenda=2 and Banco=15 to ExcluiRegistroFinBanco.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Banco}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroFinBanco(int Empresa, int Revenda, int Banco)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroFinBanco(Empresa, Revenda, Banco));
            }
            catch (Exception ex) 
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Shares its method name with the parameterless action below, and the distinct routes keep
        /// them apart. The type code "CH" is fixed here, so callers supply only empresa.
        /// </summary>
        [HttpGet]
        [Route("ObterFormularioCapaCadastroCheque/{empresa}")]
        [ProducesResponseType(200, Type = typeof(IList<GerFormularioCapaCadastro>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<GerFormularioCapaCadastro>> ObterFormularioCapaCadastro(int empresa)
        {
            try
            {
                return Ok(moduloCheque.ObterFormularioCapaCadastroPorTipo(empresa, "CH"));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Despite the route name, this returns card layout selections from
        /// moduleLayoutCartaoDeCredito and takes no input.
        /// </summary>
        [HttpGet]
        [Route("ObterFormularioCapaCadastro")]
        [ProducesResponseType(200, Type = typeof(IList<FinLayoutCartaoSelecaoResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<FinLayoutCartaoSelecaoResponse>> ObterFormularioCapaCadastro()
        {
            try
            {
                return Ok(moduleLayoutCartaoDeCredito.ObterLayoutCartaoSelecaoResponse());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Takes the same Empresa/Revenda route pair as Lista and returns a single
        /// FinParametrosBanco from the module.
        /// </summary>
        [HttpGet]
        [Route("ObterFinParametrosBanco/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(FinParametrosBanco))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinParametrosBanco> ObterFinParametrosBanco(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterFinParametrosBanco(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Takes no input, and the response is whatever CombosConciliadora the module builds.
        /// </summary>
        [HttpGet]
        [Route("ObterCombosConciliadora")]
        [ProducesResponseType(200, Type = typeof(CombosConciliadora))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CombosConciliadora> ObterCombosConciliadora()
        {
            try
            {
                return Ok(modulo.ObterCombosConciliadora());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        #endregion [ Finbanco ]

        #endregion [ Métodos HTTP ]
    }
}
