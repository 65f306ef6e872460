/*
 * Serves the defective-part screen. It offers initialization for a given user, a search that
 * returns a list, and a transaction-type selection search. Each action is a single call on the
 * OfiPecaDefeituosaModulo field created with the controller, and its result goes back wrapped in
 * Ok.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Defective parts return endpoints. The Beltaro route attributes declare 412 as a response
    /// status. No action catches exceptions locally.
    /// </summary>
    [Route("Oficina/PecaDefeituosa")]
    [ApiController]
    public class OfiPecaDefeituosaController : MelveLinControllerBase<OfiPecaDefeituosaController>
    {
        private readonly OfiPecaDefeituosaModulo modulo = new OfiPecaDefeituosaModulo();

        /// <summary>
        /// The route carries Empresa, Revenda and Usuario, which are passed to the module in that
        /// order.
        /// </summary>
        [HttpGetBeltaro("Inicializa/{Empresa}/{Revenda}/{Usuario}", 412)]
        public ActionResult<ResponseInicializaPecaDefeituosaModel> Inicializa(int Empresa, int Revenda, int Usuario)
        {
            var response = modulo.InicilizaTelaOfiPecaDefeituosa(Empresa, Revenda, Usuario);
            return Ok(response);
        }

        /// <summary>
        /// The request model is passed to the module unchanged, and the matching rows come back as
        /// a list.
        /// </summary>
        [HttpPostBeltaro("Procurar", 412)]
        public ActionResult<List<ResponseConsultaOfiPecaDefeituosaModel>> Procurar(RequestConsultaOfiPecaDefeituosaModel request)
        {
            var response = modulo.ObterListaTelaRemessaPecaDefeituosa(request);
            return Ok(response);
        }

        /// <summary>
        /// Clients must call the path exactly as spelled here. Renaming it changes the public
        /// route, even though the action itself is named SelRegistroTransacao.
        /// </summary>
        [HttpPostBeltaro("SelRegsitroTransacao", 412)]
        public ActionResult<SelRegistro> SelRegistroTransacao(FatTipoTransacao filtro)
        {
            var response = modulo.SelRegistroTransacao(filtro);
            return Ok(response);
        }
    }
}
