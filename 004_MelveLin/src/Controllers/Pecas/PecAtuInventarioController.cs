/*
 * Backs an inventory-update screen. It offers selector lookups for departments, entry and exit
 * transaction types, contact types, subtypes and forms, and supplying sources. It also offers two
 * inventory actions: a GET that lists inventoried items for an empresa and revenda pair, and a
 * POST that generates adjustment notes from a request body. Each action forwards its input to a
 * module or a static lookup and sends the result back as HTTP 200. The department and contact-type
 * selectors are run with execute() before they are returned. Exceptions are turned into a status
 * and body by ExceptionManager, with 500 when it gives no status.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;

using Microsoft.AspNetCore.Mvc;

using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/Inventario/Manutencao/AtualizaInventario")]
    [ApiController]
    public class PecAtuInventarioController : ControllerBase
    {
        private const string rota = "Pecas/Inventario/Manutencao/AtualizaInventario";

        /// <summary>
        /// The lookup modules are fields built together with the controller. Under ASP.NET Core's
        /// default controller lifetime, that means one set per request.
        /// </summary>
        private readonly FatTipoTransacaoModulo tipoTransacaoModulo = new();
        private readonly CacTipoContatoModulo tipoContato = new();
        private readonly FatFonteModulo fontesFornecedoras = new();
        private readonly CacSubTipoContatoModulo subTipoContato = new();
        private readonly MelveLin.CRM.Modulo.CacFormaContatoModulo formaContato = new();

        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamento filtro)
        {
            try
            {
                // The static lookup returns a selector object that is run by the next line. Ok
                // then sends that same object, in whatever state execute() left it.
                var retorno = GerDepartamento.SelRegistroGerDepartamento(filtro);
                retorno.execute();
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoTransacaoEntrada")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoEntrada(BuscaSelRegistro filtro)
        {
            try
            {
                // The entry and exit endpoints differ only in the second argument: 14 here and 26
                // in SelRegistroTipoTransacaoSaida. SelRegistroTipoTransacao receives that number
                // together with the client's filter.
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 14));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoTransacaoSaida")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoSaida(BuscaSelRegistro filtro)
        {
            try
            {
                // The same call as the entry endpoint, with 26 in place of 14. The filter body is
                // passed through unchanged.
                return Ok(tipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 26));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroTipoContato")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoContato(SelRegistroTipoRequest pFiltro)
        {
            try
            {
                // As with departments, the selector built by the module is run with execute() here
                // before it is returned.
                var retorno = tipoContato.SelRegistroTipoContato(pFiltro);
                retorno.execute();
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroFonteFornecedoraItens")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFonteFornecedoraItens(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(fontesFornecedoras.SelRegistroFonteFornecedoraItens(filtro));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroSubTipoContato")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSubTipoContato(CacSubTipoContaSelRegistro filtro)
        {
            try
            {
                // The two boolean arguments are fixed by this endpoint. Clients control only the
                // filter in the body, not those flags.
                return Ok(subTipoContato.SelRegistroSubTipoContato(filtro, false, true));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroFormaContatoCodigo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFormaContatoCodigo(CacFormaContatoSelRegistro filtro)
        {
            try
            {
                // Called on the type, so this is a static method of CacFormaContatoModulo, not a
                // call through the formaContato field.
                var retorno = CacFormaContatoModulo.SelRegistroFormaContatoCodigo(filtro);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        /// <summary>
        /// Both identifiers come from the path. Under [ApiController], a segment that is not an
        /// integer fails model binding and gets an automatic 400 before the action runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterItensInventariadosAjuste/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<AtualizaItensInventariadosResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AtualizaItensInventariadosResult>> ObterItensInventariadosAjuste(int empresa, int revenda)
        {
            try
            {
                // A fresh PecItemInventarioModulo is built inside each call, unlike the lookup
                // modules kept in fields. The same applies to the note-generation action below.
                return Ok(new PecItemInventarioModulo().ObterItensInventariadosAjuste(empresa, revenda));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GerarNotasAjusteItensInventariados")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GerarNotasAjusteItensInventariados(AtualizaItensInventariadosObsRequest request)
        {
            try
            {
                return Ok(new PecItemInventarioModulo().GerarNotasAjusteItensInventariados(request));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }
    }
}
