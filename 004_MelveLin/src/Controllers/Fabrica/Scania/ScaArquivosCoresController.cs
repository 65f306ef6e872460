using System;
using System.Collections.Generic;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Seguranca;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// The trailing slash in the template is harmless; action routes are appended after it.
    /// </summary>
    [Route("Fabrica/Scania/ScaArquivos/")]
    [ApiController]
    public class ScaArquivosCoresController : ControllerBase
    {
        #region Construtor

        private const string rota = "Fabrica/Scania/ScaArquivos/";
        /// <summary>
        /// The service is created per controller instance, which ASP.NET Core builds per request,
        /// so it holds no state across calls.
        /// </summary>
        private readonly ScaArquivosCoresService modulo = new ScaArquivosCoresService();

        #endregion

        #region V1

        /// <summary>
        /// Função que captura os arquivos para exibição na tela de arquivos
        /// </summary>
        /// <returns>Lista de registros de Arquivos</returns>
        [HttpGet, Route("ListarArquivos")]
        [ProducesResponseType(200, Type = typeof(List<ScaArquivosCoresModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaArquivosCoresModel>> ListarArquivos()
        {
            try
            {
                // An empty list is returned with 200 when no files are configured; errors go
                // through the shared exception mapper.
                return Ok(modulo.ListarArquivos());
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Função que captura os dados para uma determinada configuração de arquivo
        /// </summary>
        /// <param name="arquivo">Código da configuração do arquivo</param>
        /// <returns>Objeto vazio retorna caso não encontre registros</returns>
        [HttpGet, Route("ConsultarArquivo/{arquivo}")]
        [ProducesResponseType(200, Type = typeof(ScaArquivosCoresModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaArquivosCoresModel> ConsultarArquivo(int arquivo)
        {
            try
            {
                // The code comes from the URL path; a non-numeric segment fails model binding and
                // never reaches this call.
                return Ok(modulo.ConsultarArquivo(arquivo));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Função que instancia no banco a configuração referente aos arquivos que serão recebidos da Scania
        /// </summary>
        /// <param name="arquivo">Modelo de configuração de arquivo</param>
        /// <returns>Objeto vazio retorna caso não encontre registros</returns>
        [HttpPost, Route("CadastrarArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CadastrarArquivo([FromBody] ScaCadastrarArquivoRequest arquivo)
        {
            try
            {
                // Whatever string the service returns is sent back with 200; rejected input
                // surfaces only as an exception mapped below.
                return Ok(modulo.CadastrarArquivo(arquivo));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Função que altera no banco a configuração referente aos arquivos que serão recebidos da Scania
        /// </summary>
        /// <param name="arquivo">Modelo de configuração de arquivo</param>
        /// <returns>Objeto vazio retorna caso não encontre registros</returns>
        [HttpPut, Route("AtualizarArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarArquivo([FromBody] ScaAtualizarArquivoRequest arquivo)
        {
            try
            {
                // Same contract as CadastrarArquivo: a string on success, a mapped status code on
                // exception.
                return Ok(modulo.AtualizarArquivo(arquivo));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary> 
        /// Função que processa os arquivo recebidos da scania
        /// </summary>
        [HttpPut, Route("ProcessaArquivo")]
        [ProducesResponseType(200, Type = typeof(ScaErroResult))]
        [ProducesResponseType(428, Type = typeof(ScaErroResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaErroResult> ProcessaArquivoCores([FromBody] ScaProcessaArquivoRequest processaArquivo)
        {
            try
            {
                // The request is checked by its ArquivoNome property before any processing; the
                // property is named by string, so renaming it on the request type breaks this
                // check without a compile error.
                var fileValidation = new SegurancaArquivos<ScaProcessaArquivoRequest>(processaArquivo, "ArquivoNome");
                // Only an explicit true passes; any other result rejects the file.
                if (fileValidation.IsValid == true)
                {
                    return Ok(modulo.ProcessaArquivo(processaArquivo));
                }
                else
                {
                    // A rejected file gets 400 with a plain message, a code not listed in the
                    // declared response types above.
                    return BadRequest("Arquivo inválido");
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown while processing the file use the same mapping as the other
                // actions, with 500 as the default.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Função que lista os arquivos processados com erro
        /// </summary>
        /// <param name="empresa">Filtro por empresa</param>
        /// <param name="revenda">Filtro por código da revenda</param>
        /// <returns>Objeto vazio retorna caso não encontre registros</returns>
        [HttpGet, Route("ListaArquivosErro")]
        [ProducesResponseType(200, Type = typeof(List<ScaArquivoErroResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ListaArquivosErro(int empresa, int revenda)
        {
            try
            {
                // Both filters are plain ints from the query string; if they are left out they
                // bind to 0 rather than failing.
                return Ok(modulo.ListaArquivosErro(empresa, revenda));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Retorna os selRegistroModules personalizados dos módulos referente aos globais
        /// </summary>
        /// <param name="model">Objeto contendo as informações que necessitam ser filtradas</param>
        [HttpPost, Route("SelRegistroGerDepartamento")]
        public ActionResult SelRegistroGerDepartamentoModulo(GerDepartamentoModuloSelRegistro model, int indiceCase = 1, string jaSelecionado = "")
        {
            try
            {
                // The model binds from the body under ApiController rules even without FromBody,
                // while indiceCase and jaSelecionado come from the query string.
                return Ok(modulo.SelRegistroGerDepartamentoCores(model, indiceCase, jaSelecionado));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Retorna os selRegistroModules personalizados dos módulos referente a tipos de transação
        /// </summary>
        /// <param name="model">Objeto contendo as informações que necessitam ser filtradas</param>
        [HttpPost, Route("SelRegistroFatTipoTransacao")]
        public ActionResult SelRegistroTransacao(FatTipoTransacao model, int indiceCase = 6, string jaSelecionado = "")
        {
            try
            {
                return Ok(modulo.SelRegistroFatTipoTransacao(model, indiceCase, jaSelecionado));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        #endregion
    }
}
