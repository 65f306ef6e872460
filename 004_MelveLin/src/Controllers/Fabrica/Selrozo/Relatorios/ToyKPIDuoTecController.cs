using ClosedXML.Excel;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyKPIDuoTecModel;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// The module is a field, and ASP.NET Core creates a controller per request, so each request
    /// gets a new module.
    /// </summary>
    [Route("Fabrica/Selrozo/Relatorios/ToyKPIDuoTec")]
    [ApiController]
    public class ToyKPIDuoTecController : ControllerBase
    {
        private readonly ToyKPIDuoTecModulo kPIDuoTecModulo = new();

        /// <summary>
        /// Retorna os parâmetros default.
        /// 
        /// Ação que retorna dados de inicialização da FE
        /// 
        /// Parâmetros adicionais da Selrozo
        ///     - Empresa
        ///     - Revenda
        ///     - Usuario
        /// 
        /// Response codes:
        /// 
        ///     - Retorna status 200 com os parâmetros padrão;
        ///     - Retorna status 500 tratado com a mensagem de erro caso algo de errado aconteça no backend;
        /// </summary>
        [HttpGet]
        [Route("ObterParametrosToyKPIDuoTec")]
        [ProducesResponseType(typeof(ToyKPIDuoTecFiltros), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ToyKPIDuoTecFiltros> ObterParametros()
        {
            try
            {
                //inicialização da FE
                return Ok(kPIDuoTecModulo.ObterParametrosDefault());
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }

        /// <summary>
        /// The revenda list comes from the general GerRevendaModulo, not the KPI module, and it is
        /// created inside the try, so any error in its constructor is also turned into an error
        /// response.
        /// </summary>
        [HttpGet]
        [Route("SelecionaRevenda")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SelRegistro> SelRegistroRevenda()
        {
            try
            {
                GerRevendaModulo gerRevendaModulo = new();
                return Ok(gerRevendaModulo.SelRegistroGerRevenda());
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }

        /// <summary>
        /// Gera o relatório em Excel e retorna em base64.
        /// 
        /// Parâmetros adicionais da Selrozo
        ///     - Empresa
        ///     - Revenda
        ///     - Usuario
        /// 
        /// Response codes:
        /// 
        ///     - Retorna status code 200 com a planilha em base64;
        ///     - Retorna status code 412 quando não existem registros para os filtros então a mensagem será amigável para o usuário;
        ///     - Retorna status code 500 tratado com a mensagem de erro caso algo de errado aconteça no backend;    
        /// </summary>
        [HttpPost]
        [Route("ObterKPIDuoTecBase64")]
        [ProducesResponseType(typeof(ToyKPIDuoTecArquivoBase64), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ToyKPIDuoTecArquivoBase64> ObterKPIDuoTecBase64(ToyKPIDuoTecFiltros filtros)
        {
            try
            {
                // Same filters as ObterKPIDuoTecPlanilha; this action returns the file encoded as
                // base64 text, and that one returns the workbook object.
                return Ok(kPIDuoTecModulo.GeraKPIDuoTecBase64(filtros));
            }
            catch (Exception ex)
            {
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }

        /// <summary>
        /// Gera o relatório em Excel e retorna o Objeto IXLWorkbook.
        /// 
        /// Parâmetros adicionais da Selrozo
        ///     - Empresa
        ///     - Revenda
        ///     - Usuario
        /// 
        /// Response codes:
        /// 
        ///     - Retorna status code 200 com a planilha;
        ///     - Retorna status code 412 quando não existem registros para os filtros então a mensagem será amigável para o usuário;
        ///     - Retorna status code 500 tratado com a mensagem de erro caso algo de errado aconteça no backend;    
        /// </summary>
        [HttpPost]
        [Route("ObterKPIDuoTecPlanilha")]
        [ProducesResponseType(typeof(RetornaPlanilhaExcel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<RetornaPlanilhaExcel> ObterKPIDuoTecPlanilha(ToyKPIDuoTecFiltros filtros)
        {
            try
            {
                // The workbook object is returned through Ok and is serialized by the framework
                // like any other result; clients that need the file should use
                // ObterKPIDuoTecBase64.
                return Ok(kPIDuoTecModulo.GeraKPIDuoTecPlanilha(filtros));
            }
            catch (Exception ex)
            {
                // An empty result is reported by ExceptionManager as 412; any other failure with
                // no status code of its own becomes 500.
                var erroResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroResult.StatusCode ?? 500, erroResult.Value);
            }
        }
      
    }
}
