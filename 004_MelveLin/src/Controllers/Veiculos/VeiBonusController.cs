/*
 * Serves bonus records over HTTP under the Veiculos/VeiBonus route, with every action a thin
 * pass-through to one module object. The module is either held in a field or, in two actions,
 * built inside the call. Each action has the same shape: call one module method, wrap its result
 * in a 200, and on any exception let ExceptionManager.RetornaMensagemDeErro pick the status code
 * and body. Keys arrive as Empresa and Bonus, plus an Edicao char for edition records. GET and
 * DELETE take them from route segments; POST and PUT take them from JSON bodies. No action passes
 * data to another, so any sequence of calls, such as reading the next number before creating a
 * record, spans separate requests.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;
using MelveLin.DTO.Models;
using System.Net.Http;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// Every action route below is appended to this prefix, so SelecionarOpcionais answers at
    /// Veiculos/VeiBonus/SelecionarOpcionais. Because of ApiController, complex parameters bind
    /// from the JSON body and simple ones from the route. A request that fails binding or
    /// validation gets an automatic 400 before the action body runs, so the try blocks never see
    /// it.
    /// </summary>
    [Route("Veiculos/VeiBonus")]
    [ApiController]
    public class VeiBonusController : ControllerBase
    {
        private const string rota = "Veiculos/VeiBonus";
        /// <summary>
        /// With default controller activation a new controller is made per request, so this module
        /// and the six below are constructed again for every call, used once, and dropped with the
        /// controller.
        /// </summary>
        private readonly VeiBonusModulo modulo = new VeiBonusModulo();
        private readonly VeiBonusEdicaoModulo moduloEdicao = new VeiBonusEdicaoModulo();
        private readonly VeiBonusUsuarioModulo moduloBonusUsuario = new VeiBonusUsuarioModulo();
        /// <summary>
        /// The read endpoints for optionals, items without optionals, resellers and packages go
        /// through these four modules. Their save endpoints go through the main modulo field
        /// instead, so a change to how those lists are stored may touch two module types.
        /// </summary>
        private readonly VeiBonusOpcionalModulo veiBonusOpcional = new VeiBonusOpcionalModulo();
        private readonly VeiBonusOpcionalSemModulo veiBonusOpcionalSem = new VeiBonusOpcionalSemModulo();
        private readonly VeiBonusRevendaModulo veiBonusRevenda = new VeiBonusRevendaModulo();
        private readonly VeiBonusPacoteModulo veiBonusPacote = new VeiBonusPacoteModulo();

        
    
        /// <summary>
        /// A call to GET Veiculos/VeiBonus/ListaRegistrosVeiBonus/3 passes 3 as Empresa. A segment
        /// such as "abc" cannot bind to int, so it gets a 400 from the framework, not a 500 from
        /// the catch.
        /// </summary>
        [HttpGet, Route("ListaRegistrosVeiBonus/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiBonusModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiBonusModel>> ListaRegistrosVeiBonus(int Empresa)
        {
            // The try wraps only the module call, so anything thrown while the framework
            // serializes the returned list happens after this block and is not shaped by
            // ExceptionManager.
            try
            {
                return Ok(modulo.ObterListaVeiBonus(Empresa));
            }
            catch (Exception catchError)
            {
                // Inside MelveLin the first ExceptionManager resolves to the namespace of the same
                // name, which is why the class is reached through it here and in every action
                // below.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                // The handler may leave StatusCode null, and then the response falls back to 500.
                // When it sets a value such as 412, that value is sent with erro.Value as the
                // body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The identifying fields come in a POST body rather than in the route. If the module
        /// returns null, the default output formatters turn the Ok result into a 204 with no body
        /// instead of a 200.
        /// </summary>
        [HttpPost, Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(VeiBonusModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiBonusModel> ObtemRegistro(VeiBonusBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroVeiBonus(Identificador));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The 412 declared here is never produced by this action itself. It only reaches the
        /// client if RetornaMensagemDeErro maps the thrown exception to that status, and the same
        /// holds for every 412 declared below.
        /// </summary>
        [HttpPost, Route("ObterListaBonusFiltro")]
        [ProducesResponseType(200, Type = typeof(List<VeiBonusResultModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiBonusResultModel>> ObterListaBonusFiltro(VeiBonusRequestModel filtro)
        {
            try
            {
                return Ok(modulo.ObterListaBonusFiltro(filtro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The JSON body binds straight into a VeiModeloModulo instance, which serves only as the
        /// filter argument for SelRegistroVeiModelo on a second instance.
        /// </summary>
        [HttpPost, Route("SelecionarModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarModelo([FromBody] VeiModeloModulo pFiltro)
        {
            try
            {
                // A fresh model module is built here rather than kept as a field.
                return Ok(new VeiModeloModulo().SelRegistroVeiModelo(pFiltro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Both keys come from the route, so GET .../VerificaExistenciaBonus/3/15 asks about
        /// Empresa 3, Bonus 15. A false result is still a 200; only an exception yields an error
        /// status.
        /// </summary>
        [HttpGet, Route("VerificaExistenciaBonus/{Empresa}/{Bonus}")]
        [ProducesResponseType(200, Type = typeof(Boolean))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> VerificaExistenciaBonus(int Empresa, int Bonus)
        {
            try
            {
                return Ok(modulo.ExisteRegistro(Empresa, Bonus));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Returns an int computed by the module for the given Empresa. This action shares no state
        /// with RetornaProximoBonus, so the two calls are not tied to each other.
        /// </summary>
        [HttpGet, Route("RetornaUltimoBonus/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> RetornaUltimoBonus(int Empresa)
        {
            try
            {
                return Ok(modulo.RetornaUltimoBonus(Empresa));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The number returned is not held or reserved by the controller. If a client reads it and
        /// later calls CriaRegistro, another request may run in between.
        /// </summary>
        [HttpGet, Route("RetornaProximoBonus/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> RetornaProximoBonus(int Empresa)
        {
            try
            {
                return Ok(modulo.RetornaProximoBonus(Empresa));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The whole duplication request, source and target included, goes to the module in one
        /// call. The string the module returns is passed back unchanged as the 200 body.
        /// </summary>
        [HttpPost, Route("DuplicaVeiBonus")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DuplicaVeiBonus(VeiBonusRequestDuplicaModel Registro)
        {
            try
            {
                return Ok(modulo.DuplicaVeiBonus(Registro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Unlike AlteraRegistro and ExcluiRegistro, no 412 is declared here. A status the error
        /// handler picks for a failed create still reaches the client, but it is not listed in the
        /// API description.
        /// </summary>
        [HttpPost, Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistro(VeiBonusModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroVeiBonus(Registro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The PUT body is an envelope holding two parts: the new field values and the identifier
        /// of the record to change.
        /// </summary>
        [HttpPut, Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistro(VeiBonusEstruturaUpdateModel Registro)
        {
            try
            {
                // The new data is passed first and the identifier second, matching the parameter
                // order of AlteraRegistroVeiBonus. Swapping them would aim the update at the wrong
                // values.
                return Ok(modulo.AlteraRegistroVeiBonus(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Both keys come from the route, as in VerificaExistenciaBonus; a DELETE to
        /// .../ExcluiRegistro/3/15 targets Empresa 3, Bonus 15.
        /// </summary>
        [HttpDelete, Route("ExcluiRegistro/{Empresa}/{Bonus}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistro(int Empresa, int Bonus)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroVeiBonus(Empresa, Bonus));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The return type is the non-generic ActionResult, so the SelRegistro in the attribute is
        /// the only place the response type is declared for API descriptions.
        /// </summary>
        [HttpPost("SelecionarOpcionais")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelecionarOpcionais([FromBody] VeiRequestOpcionais pFiltro)
        {
            try
            {
                return Ok(modulo.SelecionarOpcionais(pFiltro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The save goes through modulo, but the list this data feeds is read through
        /// veiBonusOpcional in ObterListaBonusOpcionais.
        /// </summary>
        [HttpPost, Route("SalvarBonusOpcionais")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvarBonusOpcionais(VeiRequestInsereOpcionais Registro)
        {
            try
            {
                return Ok(modulo.SalvarBonusOpcionais(Registro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost, Route("ObterListaBonusOpcionais")]
        [ProducesResponseType(200, Type = typeof(List<VeiResultInsereOpcionaisModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiResultInsereOpcionaisModel>> ObterListaBonusOpcionais(VeiRequestBonusOpcional Identificador)
        {
            try
            {
                // The three key fields are unpacked from the body here, so the module method
                // receives plain values and never sees the request object. Modelo is the extra key
                // that the package and reseller lists do not take.
                return Ok(veiBonusOpcional.ObterListaBonusOpcionais(Identificador.Empresa, Identificador.Bonus, Identificador.Modelo));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Mirrors SelecionarOpcionais with the same request type but calls a different module
        /// method. A request body valid for one is accepted by the other.
        /// </summary>
        [HttpPost("SelecionarSemOpcionais")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelecionarSemOpcionais([FromBody] VeiRequestOpcionais pFiltro)
        {
            try
            {
                return Ok(modulo.SelecionarSemOpcionais(pFiltro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Takes the same request type as SalvarBonusOpcionais. Only the called module method tells
        /// the two saves apart.
        /// </summary>
        [HttpPost, Route("SalvarBonusSemOpcionais")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvarBonusSemOpcionais(VeiRequestInsereOpcionais Registro)
        {
            try
            {
                return Ok(modulo.SalvarBonusSemOpcionais(Registro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Unpacks Empresa, Bonus and Modelo the same way as ObterListaBonusOpcionais, but reads
        /// through veiBonusOpcionalSem.
        /// </summary>
        [HttpPost, Route("ObterListaBonusSemOpcionais")]
        [ProducesResponseType(200, Type = typeof(List<VeiResultInsereOpcionaisModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiResultInsereOpcionaisModel>> ObterListaBonusSemOpcionais(VeiRequestBonusOpcional Identificador)
        {
            try
            {
                return Ok(veiBonusOpcionalSem.ObterListaBonusSemOpcionais(Identificador.Empresa, Identificador.Bonus, Identificador.Modelo));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Reuses VeiRequestOpcionais as its filter body even though it selects packages.
        /// </summary>
        [HttpPost("SelecionarVeiPacotes")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelecionarVeiPacotes([FromBody] VeiRequestOpcionais pFiltro)
        {
            try
            {
                return Ok(modulo.SelecionarVeiPacotes(pFiltro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Unlike the optionals lists, this list is a GET keyed only by Empresa and Bonus in the
        /// route, with no Modelo.
        /// </summary>
        [HttpGet, Route("ObterListaBonusPacotes/{Empresa}/{Bonus}")]
        [ProducesResponseType(200, Type = typeof(List<VeiResultInserePacoteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiResultInserePacoteModel>> ObterListaBonusPacotes(int Empresa, int Bonus)
        {
            try
            {
                return Ok(veiBonusPacote.ObterListaBonusPacotes(Empresa, Bonus));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Saved through modulo, while ObterListaBonusPacotes reads through veiBonusPacote.
        /// </summary>
        [HttpPost, Route("SalvarBonusPacotes")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvarBonusPacotes(VeiRequestInserePacotes Registro)
        {
            try
            {
                return Ok(modulo.SalvarBonusPacotes(Registro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Takes its own filter type, VeiRequestRevenda, unlike the optionals and package
        /// selectors.
        /// </summary>
        [HttpPost("SelecionarBonusRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelecionarBonusRevenda([FromBody] VeiRequestRevenda pFiltro)
        {
            try
            {
                return Ok(modulo.SelecionarBonusRevenda(pFiltro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// A GET keyed by route segments, like ObterListaBonusPacotes, read through
        /// veiBonusRevenda.
        /// </summary>
        [HttpGet, Route("ObterListaBonusRevendas/{Empresa}/{Bonus}")]
        [ProducesResponseType(200, Type = typeof(List<VeiResultInsereRevendasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiResultInsereRevendasModel>> ObterListaBonusRevendas(int Empresa, int Bonus)
        {
            try
            {
                return Ok(veiBonusRevenda.ObterListaBonusRevendas(Empresa, Bonus));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Saved through modulo, while ObterListaBonusRevendas reads through veiBonusRevenda.
        /// </summary>
        [HttpPost, Route("SalvarBonusRevendas")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvarBonusRevendas(VeiRequestInsereRevendas Registro)
        {
            try
            {
                return Ok(modulo.SalvarBonusRevendas(Registro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        // USUARIO
        [HttpPost("SelecionarUsuarioVeiBonus")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelecionarUsuarioVeiBonus([FromBody] VeiRequestUsuario pFiltro)
        {
            try
            {
                // GerUsuario is built on each call, like VeiModeloModulo in SelecionarModelo, and
                // not held in a field.
                return Ok(new GerUsuario().SelecionarUsuarioVeiBonus(pFiltro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpGet, Route("ObterUsuarioEmpresaBonus/{Empresa}/{Bonus}")]
        [ProducesResponseType(200, Type = typeof(List<VeiBonusUsuarioResultModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiBonusUsuarioResultModel>> ObterUsuarioEmpresaBonus(int Empresa, int Bonus)
        {
            try
            {
                // Here reading and saving both use moduloBonusUsuario, unlike the optionals,
                // package and reseller pairs, which split across two modules.
                return Ok(moduloBonusUsuario.ObterUsuarioEmpresaBonus(Empresa, Bonus));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost, Route("SalvarBonusUsuarios")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvarBonusUsuarios(VeiRequestInsereUsuariosModel Registro)
        {
            try
            {
                // The controller method name is plural while the module method is singular. The
                // whole request object is passed through as received.
                return Ok(moduloBonusUsuario.SalvarBonusUsuario(Registro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        // EDICAO BONUS
        [HttpGet, Route("ListaBonusEdicao/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiBonusEdicaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiBonusEdicaoModel>> ListaBonusEdicao(int Empresa)
        {
            try
            {
                // Edition records are handled only by moduloEdicao; no action in this group
                // touches modulo.
                return Ok(moduloEdicao.ObterListaVeiBonusEdicao(Empresa));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost, Route("ObtemRegistroBonusEdicao")]
        [ProducesResponseType(200, Type = typeof(VeiBonusEdicaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiBonusEdicaoModel> ObtemRegistroBonusEdicao(VeiBonusEdicaoBaseModel Identificador)
        {
            try
            {
                // Like ObtemRegistro, the key arrives in a POST body. A null result from the
                // module becomes a 204 with no body.
                return Ok(moduloEdicao.ObterRegistroVeiBonusEdicao(Identificador));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The route template starts directly with the name, like the other routes; clients must
        /// match the template exactly as written.
        /// </summary>
        [HttpPost, Route("ObterListaGridBonusEdicao")]
        [ProducesResponseType(200, Type = typeof(List<VeiBonusEdicaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiBonusEdicaoModel>> ObterListaGridBonusEdicao(VeiBonusEdicaoRequestModel Identificador)
        {
            try
            {
                // Only Empresa and Bonus are taken from the body and passed on. Any other fields
                // the request model carries are ignored by this action.
                return Ok(moduloEdicao.ObterListaGridBonusEdicao(Identificador.Empresa, Identificador.Bonus));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        [HttpPost, Route("CriaRegistroBonusEdicao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroBonusEdicao(VeiBonusEdicaoModel Registro)
        {
            try
            {
                // The created record is passed whole to the module, and the module's string reply
                // becomes the 200 body.
                return Ok(moduloEdicao.CriaRegistroVeiBonusEdicao(Registro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPut, Route("AlteraRegistroBonusEdicao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroBonusEdicao(VeiBonusEdicaoEstruturaUpdateModel Registro)
        {
            try
            {
                // Same envelope pattern as AlteraRegistro: new values first, identifier second.
                return Ok(moduloEdicao.AlteraRegistroVeiBonusEdicao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Edicao binds to a char, so its route segment must be exactly one character. A call to
        /// .../ExcluiRegistroBonusEdicao/3/15/A passes 'A'. A segment like "AB" fails conversion
        /// and gets a framework 400 before the action runs.
        /// </summary>
        [HttpDelete, Route("ExcluiRegistroBonusEdicao/{Empresa}/{Bonus}/{Edicao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroBonusEdicao(int Empresa, int Bonus, char Edicao)
        {
            try
            {
                // The three route values go to the module in the same order as the route template:
                // Empresa, Bonus, then Edicao.
                return Ok(moduloEdicao.ExcluiRegistroVeiBonusEdicao(Empresa, Bonus, Edicao));
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }


        #region Bonus
        /// <summary>
        /// The check is keyed by Usuario alone, with no Empresa or Bonus. The result is a bool in
        /// the 200 body, so a denied check still answers 200 with false.
        /// </summary>
        [HttpGet, Route("PermissaoAcessoUsuarioBonus/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(Boolean))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> PermissaoAcessoUsuarioBonus(int Usuario)
        {
            try
            {

                // Holding the result in a local does not change behavior; it is wrapped in Ok just
                // like the direct returns in the other actions.
                var retorno = modulo.PermissaoAcessoUsuarioBonus(Usuario);
                return Ok(retorno);
            }
            catch (Exception catchError)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(catchError);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        #endregion



    }
}
