using static MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios.GestaoAcessoriosRequest;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Relatorios;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// The report object is a field, so it is created again with each controller instance, and
    /// ASP.NET Core creates one per request.
    /// </summary>
    [Route("Fabrica/Selrozo/Relatorios/ToyGestaoAcessorios")]
    [ApiController]
    public class ToyGestaoAcessoriosController : ControllerBase
    {
        private readonly GestaoAcessoriosReport gestaoAcessoriosReport = new();

        /// <summary>
        /// Gera o relatório em Excel de Gestão de Acessórios e retorna em base64.
        /// Parâmetros adicionais da Selrozo
        ///     - Empresa
        ///     - Revenda
        /// 
        /// Response codes:
        /// 
        ///     - Retorna status code 200 com a planilha em base64;
        ///     - Retorna status code 412 quando não existem registros para os filtros então a mensagem será amigável para o usuário;
        ///     - Retorna status code 500 tratado com a mensagem de erro caso algo de errado aconteça no backend;    
        /// </summary>
        [HttpPost]
        [Route("ObterPlanilhaGestaoAcessoriosBase64")]
        [ProducesResponseType(typeof(GestaoAcessoriosArquivoResult), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<GestaoAcessoriosArquivoResult> ObterPlanilhaGestaoAcessoriosBase64(GestaoAcessoriosFiltroRequest filtro)
        {
            try
            {
                // The spreadsheet is returned as base64 text inside the result object, so the
                // whole file is in one JSON response; a large report makes a large body.
                return Ok(gestaoAcessoriosReport.GeraPlanilhaGestaoAcessoriosBase64(filtro));
            }
            catch (Exception ex)
            {
                // The 412 for an empty filter result and the 500 fallback both come from
                // ExceptionManager, as the summary above describes.
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }
    }
}
