/*
 * ASP.NET Core API controller for the option-per-model records (opcional modelo), their editions
 * and contents, plus the lookup lists the maintenance screen needs. Each action hands its input to
 * a module object, wraps the result in a 200 OK, and sends any exception to
 * ExceptionManager.RetornaMensagemDeErro. That call decides the HTTP status and body, falling back
 * to 500. The class field modulo serves the main record, duplication and company-vehicle actions.
 * The other actions create their own module per request, and the local variable shadows the field.
 * The controller does not require any order of calls between actions.
 */
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulo;

namespace MelveLin.Controllers.Veiculos.Cadastros
{
    /// <summary>
    /// Every route below is relative to this prefix. [ApiController] makes complex parameters such
    /// as the request models bind from the JSON body. It also returns 400 on its own when model
    /// binding or validation fails, so the action body never runs in that case.
    /// </summary>
    [Route("Veiculo/Cadastro/MntOpcionalModelo")]
    [ApiController]
    public class VeiOpcionalModeloController : ControllerBase
    {
        #region Propriedades

        /// <summary>
        /// Created once per controller instance with no arguments. It is used only by actions that
        /// do not declare their own local variable named modulo. Actions that declare `var modulo`
        /// or `XModulo modulo` hide this field inside their scope.
        /// </summary>
        private readonly VeiOpcionalModeloModulo modulo = new();

        #endregion

        #region Métodos

        /// <summary>
        /// Both route segments bind to int. A non-numeric segment fails model binding, and
        /// [ApiController] answers 400 before the try block runs.
        /// </summary>
        [HttpGet]
        [Route("ObterInputVisiveisOpcionalModelo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(ObterInputVisiveisOpcionalModeloResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterInputVisiveisOpcionalModeloResult> ObterInputVisiveisOpcionalModelo(int empresa, int revenda) 
        {
            try
            {
                // The module receives empresa and revenda in route order and builds the result.
                // The controller does not inspect or change it.
                var retorno = modulo.ObterInputVisiveisOpcionalModelo(empresa, revenda);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // Turns any exception into a status-and-value pair. For example, a result with
                // StatusCode 412 produces a 412 response with mensagemErro.Value as body. A null
                // StatusCode produces 500.
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // Every action repeats this fallback, so a status is always set even when the
                // error mapper gives none.
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroOpcional")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOpcional(SelRegistroOpcionalRequest model)
        {
            try
            {
                // Builds a new VeiOpcionalModulo for this request instead of using the field,
                // which is a different module type. The literal false is passed straight through
                // as the second argument.
                var modulo = new VeiOpcionalModulo();
                return Ok(modulo.SelRegistroOpcional(model, false));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroModeloRequest model)
        {
            try
            {
                var modulo = new VeiModeloModulo();
                // Uses VeiModeloModulo with the fixed arguments 0 and false. The controller never
                // exposes these to the client, so callers cannot vary them.
                return Ok(modulo.SelRegistroModelo(model, 0, false));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroOpcionalModeloVW")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOpcionalModeloVW(SelRegistroOpcionalModeloVWRequest model)
        {
            try
            {
                // Shares VeiModeloModulo with SelRegistroModelo but calls its VW-specific
                // selection, again passing false as the fixed flag.
                var modulo = new VeiModeloModulo();
                return Ok(modulo.SelRegistroOpcionalModeloVW(model, false));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Takes no parameters, so every call asks IwcOpcionalUsadoModulo for the same full list.
        /// </summary>
        [HttpGet]
        [Route("ListaUsadoWebMotors")]
        [ProducesResponseType(200, Type = typeof(List<IwcOpcionalUsadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcOpcionalUsadoModel>> ListaUsadoWebMotors()
        {
            try
            {
                // A fresh IwcOpcionalUsadoModulo per request. Nothing on the controller is reused.
                IwcOpcionalUsadoModulo modulo = new();
                return Ok(modulo.ObterListaIwcOpcionalUsado());
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpGet]
        [Route("ObterListaOpcionalModelo/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionalModeloCompletoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionalModeloCompletoModel>> ObterListaOpcionalModelo(int empresa)
        {
            try
            {
                // Filters only by empresa. Any further filtering or ordering happens inside the
                // module.
                var retorno = modulo.ObterListaOpcionalModelo(empresa);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// The three segments form the lookup key and are forwarded in the order empresa, modelo,
        /// opcional. modelo is a string and is passed as received, while empresa and opcional must
        /// parse as int. The declared response type is a list, not a single record.
        /// </summary>
        [HttpGet]
        [Route("ObterRegistroVeiOpcionalModelo/{empresa}/{modelo}/{opcional}")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionalModeloCompletoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionalModeloCompletoModel>> ObterRegistroVeiOpcionalModelo(int empresa,string modelo, int opcional)
        {
            try
            {
                var retorno = modulo.ObterRegistroVeiOpcionalModelo(empresa, modelo, opcional);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("CriaOpcionalModelo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaOpcionalModelo(VeiOpcionalModeloCompletoModel model)
        {
            try
            {
                // The whole body model goes to the module for insertion. Any validation failure
                // comes back as an exception and reaches the catch block.
                modulo.CriaOpcionalModelo(model);
                // With the argument below, the message becomes "Opcional Modelo inserido(a) com
                // sucesso!".
                var sucessMessage = "{0} inserido(a) com sucesso!";
                return Ok(string.Format(sucessMessage, "Opcional Modelo"));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// The body carries the new field values, while modelo and opcional in the route identify
        /// the record. All three go to the module together, so a client must send both parts.
        /// </summary>
        [HttpPut]
        [Route("AlteraOpcionalModelo/{modelo}/{opcional}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraOpcionalModelo(VeiOpcionalModeloCompletoModel model,string modelo, int opcional)
        {
            try
            {
                // Passes the body first and then the route values. Which values win when the
                // body's key fields differ from the route is decided in the module.
                modulo.AlteraOpcionalModelo(model,modelo,opcional);
                var sucessMessage = "{0} alterado com sucesso!";
                return Ok(string.Format(sucessMessage, "Opcional Modelo"));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Deletion takes only route values. No body is read, and the composite key is empresa,
        /// modelo and opcional.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiOpcionalModelo/{empresa}/{modelo}/{opcional}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiOpcionalModelo(int empresa,string modelo, int opcional)
        {
            try
            {
                modulo.ExcluiOpcionalModelo(empresa, modelo, opcional);
                // The "(s)" in the text covers the case where the module removes more than one row
                // for the key. The controller does not report any count.
                var sucessMessage = "{0} excluído(s) com sucesso!";
                return Ok(string.Format(sucessMessage, "Opcional Modelo"));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Unlike SelRegistroOpcional, this uses the class field modulo and passes true rather than
        /// false.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDuplicaOpcional")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDuplicaOpcional(SelRegistroDuplicaOpcionalRequest model)
        {
            try
            {
                return Ok(modulo.SelRegistroDuplicaOpcional(model, true));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// 412 is documented here, but the action never returns it directly. It comes only from the
        /// catch block when RetornaMensagemDeErro maps the exception to that status.
        /// </summary>
        [HttpPost]
        [Route("DuplicaOpcionalModelo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DuplicaOpcionalModelo(DuplicaOpcionalModeloRequest model)
        {
            try
            {
                modulo.DuplicaOpcionalModelo(model);
                // A fixed message with no format placeholder, unlike the create, alter and delete
                // actions.
                return Ok("Duplicação realizada com sucesso!");
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpGet]
        [Route("ListaEdicaoModelo/{empresa}/{modelo}/{anoModelo}")]
        [ProducesResponseType(200, Type = typeof(List<SelecaoEdicao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SelecaoEdicao>> ListaEdicaoModelo(int empresa, string modelo, int anoModelo)
        {
            try
            {
                // The local VeiModeloEdicaoModulo hides the field. The module resolves editions
                // for one empresa, modelo and anoModelo.
                VeiModeloEdicaoModulo modulo = new();
                return Ok(modulo.ObterEdicaoLista(empresa, modelo, anoModelo));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion

        #region EdicaoOpcionalModelo

        /// <summary>
        /// The template is given in the HttpPost attribute itself, which has the same effect as a
        /// separate [Route]. POST is used so the filter can travel in the request body.
        /// </summary>
        [HttpPost("ObterEdicoesOpcionalModelo")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionalModeloEdicaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionalModeloEdicaoModel>> ObterEdicoesOpcionalModelo(AlteraConteudoOpcionalModeloRequest model)
        {
            try
            {
                // A new VeiOpcionalModeloEdicaoModulo per request. The same request type,
                // AlteraConteudoOpcionalModeloRequest, also drives the content queries and the
                // content update further down.
                var modulo = new VeiOpcionalModeloEdicaoModulo();
                return Ok(modulo.ObterListaVeiOpcionalModeloEdicao(model));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("CriaEdicaoOpcionalModelo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaEdicaoOpcionalModelo(VeiOpcionalModeloEdicaoModel model)
        {
            try
            {
                var modulo = new VeiOpcionalModeloEdicaoModulo();
                // Inserts the edition described by the body. Success text is only produced if this
                // call returns without throwing.
                modulo.CriaVeiOpcionalModeloEdicao(model);

                var sucessMessage = "{0} inserido(a) com sucesso!";
                return Ok(string.Format(sucessMessage, "Edição Opcional Modelo"));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// edicao binds to a single char, so a route segment longer than one character fails
        /// binding and the action is not entered. anoModelo must parse as int.
        /// </summary>
        [HttpPut]
        [Route("AlteraEdicaoOpcionalModelo/{edicao}/{anoModelo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraEdicaoOpcionalModelo(VeiOpcionalModeloEdicaoModel model, char edicao, int anoModelo)
        {
            try
            {
                var modulo = new VeiOpcionalModeloEdicaoModulo();
                // The body and the two route values go together. The module uses edicao and
                // anoModelo alongside the model to find the row to change.
                modulo.AlteraVeiOpcionalModeloEdicao(model, edicao, anoModelo);
                var sucessMessage = "{0} alterado com sucesso!";
                return Ok(string.Format(sucessMessage, "Edição Opcional Modelo"));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Five route segments form the key of one edition row: empresa, modelo, opcional, edicao
        /// and anoModelo. They are forwarded in that order.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiEdicaoOpcionalModelo/{empresa}/{modelo}/{opcional}/{edicao}/{anoModelo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiEdicaoOpcionalModelo(int empresa, string modelo, int opcional, char edicao, int anoModelo)
        {
            try
            {
                var modulo = new VeiOpcionalModeloEdicaoModulo();
                modulo.ExcluiVeiOpcionalModeloEdicao(empresa, modelo, opcional, edicao, anoModelo);

                var sucessMessage = "{0} excluído(s) com sucesso!";
                return Ok(string.Format(sucessMessage, "Edição Opcional Modelo"));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion

        #region OpcionalModeloConteudo

        /// <summary>
        /// A read served over POST so that AlteraConteudoOpcionalModeloRequest can be sent as the
        /// body filter.
        /// </summary>
        [HttpPost("ObterConteudoOpcionalModelo")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionalConteudoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionalConteudoModel>> ObterConteudoOpcionalModelo(AlteraConteudoOpcionalModeloRequest model)
        {
            try
            {
                var modulo = new VeiOpcionalConteudoModulo();
                return Ok(modulo.ObterListaVeiOpcionalConteudo(model));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Same input and module as ObterConteudoOpcionalModelo, but it calls the variant whose
        /// name points to descriptions being included. The response type is the same.
        /// </summary>
        [HttpPost("ObterListaVeiOpcionalConteudoComDescricao")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionalConteudoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionalConteudoModel>> ObterListaVeiOpcionalConteudoComDescricao(AlteraConteudoOpcionalModeloRequest model)
        {
            try
            {
                var modulo = new VeiOpcionalConteudoModulo();
                return Ok(modulo.ObterListaVeiOpcionalConteudoComDescricao(model));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroConteudoOpcional")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroConteudoOpcional(SelRegistroConteudoRequest model)
        {
            try
            {
                // Uses VeiConteudoModulo rather than VeiOpcionalConteudoModulo and passes true as
                // the fixed second argument.
                var modulo = new VeiConteudoModulo();
                return Ok(modulo.SelRegistroConteudo(model, true));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// The update goes over POST instead of PUT, and all identifying data comes in the body
        /// rather than the route.
        /// </summary>
        [HttpPost]
        [Route("AlteraConteudoOpcionalModelo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraConteudoOpcionalModelo(AlteraConteudoOpcionalModeloRequest model)
        {
            try
            {
                var modulo = new VeiOpcionalConteudoModulo();
                // The whole request is applied in one module call. Partial failures surface only
                // as exceptions.
                modulo.AlteraConteudoOpcionalModelo(model);
                var sucessMessage = "{0} alterado com sucesso!";
                return Ok(string.Format(sucessMessage, "Conteudo Opcional"));
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion

        /// <summary>
        /// Clients reach this action through the route SelRegistroOpcionalVeiculoEmpresa, not
        /// through the C# method name.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroOpcionalVeiculoEmpresa")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ListaRegistrosVeiOpcionalVeiculoEmpresa(SelRegistroModeloRequest model)
        {
            try
            {
                // Uses the class field with the fixed arguments true and 0. Like
                // DuplicaOpcionalModelo, its documented 412 can only come from the exception
                // mapping.
                var retorno = modulo.SelRegistroOpcionalVeiculoEmpresa(model, true, 0);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }
    }
}
