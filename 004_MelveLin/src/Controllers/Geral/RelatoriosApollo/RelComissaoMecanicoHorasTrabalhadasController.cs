/*
 * Two POST routes generate the analitico and sintetico versions of the mechanic commission and
 * hours-worked report from the same ComissaoMecanicoHorasTrabalhadasRequest. Each version has its
 * own module object, held in a readonly field. Exceptions from either module go through
 * ExceptionManager.RetornaMensagemDeErro, which supplies both the status code and the body of the
 * error response. When that result has no status code, 500 is used, so an error that maps to 412
 * returns 412 and one with a null code returns 500.
 */
#region Usings
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.DTO.Requests.Geral.RelatoriosApollo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.RelatoriosApollo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
#endregion
namespace MelveLin.Controllers.Geral.RelatoriosApollo
{
    [Route("Configuracao/RelatoriosApollo/RelComissaoMecanicoHorasTrabalhadas")]
    [ApiController]
    public class RelComissaoMecanicoHorasTrabalhadasController : ControllerBase
    {
        #region Propriedades
        /// <summary>
        /// The analitico and sintetico modules are separate objects, so each route uses only its
        /// own module.
        /// </summary>
        private readonly RelComissaoMecanicoHorasTrabalhadasAnaliticoModulo moduloAnalitico = new RelComissaoMecanicoHorasTrabalhadasAnaliticoModulo();
        private readonly RelComissaoMecanicoHorasTrabalhadasSinteticoModulo moduloSintetico = new RelComissaoMecanicoHorasTrabalhadasSinteticoModulo();
        #endregion

        /// <summary>
        /// Rota para gerar o relatorio
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<RelComissaoMecanicoHorasTrabalhadasAnaliticoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("GetRelatorioAnalitico")]
        public ActionResult<RelComissaoMecanicoHorasTrabalhadasAnaliticoModel> GetRelComissaoMecanicoHorastrabalhadasAnalitico(ComissaoMecanicoHorasTrabalhadasRequest request)
        {
            try
            {
                // The analitico module's result is returned as is with status 200.
                return Ok(moduloAnalitico.GetRelComissaoMecanicoHorastrabalhadasAnalitico(request));
            }
            catch (Exception ex)
            {
                // The class is named through its namespace because, inside MelveLin, a bare
                // ExceptionManager would resolve to the MelveLin.ExceptionManager namespace and
                // not to the class.
                var dados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500, and a set one, for example 404, is used
                // unchanged together with dados.Value as the body.
                return StatusCode(dados.StatusCode ?? 500, dados.Value);
            }
        }

        /// <summary>
        /// Rota para gerar o relatorio
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<RelComissaoMecanicoHorasTrabalhadasSinteticoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("GetRelatorioSintetico")]
        public ActionResult<RelComissaoMecanicoHorasTrabalhadasSinteticoModel> GetRelComissaoMecanicoHorastrabalhadasSintetico(ComissaoMecanicoHorasTrabalhadasRequest request)
        {
            try
            {
                // Same flow as the analitico route, but calling the sintetico module with the same
                // request.
                return Ok(moduloSintetico.GetRelComissaoMecanicoHorastrabalhadasSintetico(request));
            }
            catch (Exception ex)
            {
                var dados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(dados.StatusCode ?? 500, dados.Value);
            }
        }
    }
}
