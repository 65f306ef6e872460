/*
 * Exposes HTTP endpoints for the Selrozo factory's purchase suggestions: looking up suppliers,
 * reading screen parameters, generating a suggestion, reading, editing and deleting one, and
 * exporting it as an Excel spreadsheet or a PDF report. Each action builds a short-lived module
 * object from the company and branch values taken from the route, query or body, hands the work to
 * it, and maps the outcome to 200 on success or to 400 with warning or validation messages.
 * Generation and both report exports first obtain the week period from ToyDataSemanaModulo, and
 * they stop with 400 when that period reports an error. Every action catches any exception and
 * answers with the status code and body produced by ExceptionManager.RetornaMensagemDeErro, using
 * 500 when no status code is set.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Controllers.Fabrica.Selrozo.Cadastros
{
    /// <summary>
    /// Every action route below is appended to the base path held in the rota constant, so changing
    /// that constant moves all of this controller's endpoints at once.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ToySugestaoController : ControllerBase
    {
        #region [ ATRIBUTOS & DECLARACOES ]

        /// <summary>
        /// Declared as a constant because the Route attribute accepts only compile-time values.
        /// </summary>
        private const string rota = "Fabrica/Selrozo/Cadastro/ToySugestao";

        // MENSAGENS DE ERRO SURGIDAS DA VALIDACAO FRONT-END
        private List<string> mensagemErro = new List<string>();

        #endregion

        #region [ CONSTRUTORES ]

        #endregion

        #region [ METODOS & EVENTOS ]

        /// <summary>
        /// Metodo que retorna o codigo do fornecedor de pecas da fabrica Selrozo
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        [HttpPost, Route("SelecionarFornecedorSugestao/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarFornecedorSugestao(int Empresa, int Revenda)
        {
            try
            {
                // Reads the parts supplier code from the factory parameters for this company and
                // branch; the next line treats a result of 0 specially.
                int fornCodigo = new ToyParametroModulo(Empresa, Revenda).RetornaFornecedorPecasFabrica();

                // A code of 0 is passed as an empty string instead of the text "0", so 0 becomes
                // "" while a code such as 4512 becomes "4512".
                SelRegistro slRegistro = FatClienteSelRegistroModulo.SelRegistroFornecedor(fornCodigo == 0 ? "" : fornCodigo.ToString());
                // The registro is executed here, before Ok serializes it into the 200 response.
                slRegistro.execute();
                return Ok(slRegistro);
            }
            catch (Exception ex)
            {
                // Shared error path used by every action: the exception becomes an object result,
                // its StatusCode is used or 500 when it is null, and its Value becomes the
                // response body.
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Seleciona lista de fornecedores na compra de pecas na pesquisa feita pelo botão da busca avançada 
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Fornecedor"></param>
        /// <returns></returns>
        [HttpGet, Route("SelecionaFornecedoresSugestao/{Empresa}/{Fornecedor}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ToyFornecedoresSugestao))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyFornecedoresSugestao> SelecionaFornecedoresSugestao(int Empresa, int Fornecedor = 0)
        {
            try
            {
                // The module gets the company and zeros for its other two constructor arguments,
                // and Fornecedor is handed to the loader unchanged.
                var lfornecedorSugestao = new ToySugestaoModulo(Empresa, 0, 0).CarregaListaFornecedoresSugestao(Fornecedor);
                // The loaded list is wrapped in r before being returned.
                return Ok(new r<List<ToyFornecedoresSugestao>>(lfornecedorSugestao));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obtém os parametros da sugestão de compra.
        /// </summary>
        /// <param name="Parametros">Empresa e/ou Revenda.</param>
        /// <returns>Objeto com lista e parametros.</returns>
        [HttpPost, Route("ObterParametrosSugestao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ToySugestaoParametrosTela))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToySugestaoParametrosTela> ObterParametrosSugestao(ToySugestaoParametrosPadrao Parametros)
        {
            try
            {
                // Uses the two-argument constructor with company and branch, and the parameters
                // object it returns is sent back unchanged.
                var toySugestao = new ToySugestaoModulo(Parametros.empresa, Parametros.revenda);
                var resultado = toySugestao.GetParametros();

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Gera uma sugestão de compra para Selrozo.
        /// </summary>
        /// <param name="Parametros">Empresa, Revenda, Usuario da conexão, Qtd de Código da peça, Parceiro de negócios e Lista de peças.</param>
        /// <returns>Retorna o n° da sugestão gerada.</returns>
        [HttpPost, Route("GerarToySugestao")]
        [SwaggerRequestExample(typeof(ToySugestaoParametrosTela), typeof(ToySugestaoParametrosTelaExample))]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GerarToySugestao(ToySugestaoParametrosTela Parametros)
        {
            try
            {
                var toySugestao = new ToySugestaoModulo(Parametros.empresa, Parametros.revenda);

                // ATRIBUI SE A ULTIMA PEÇA NÃO FOI PEGA O CODIGO DO FORNECEDOR
                if ((Parametros.fornecedoresSelecionados?.Length <= 0))
                {
                    // Only an empty string triggers this fallback. A Length of 0 makes the test
                    // true, while a null value makes the lifted comparison false and stays null.
                    // For example, "" with fornecedorSugestao 4512 becomes "4512".
                    Parametros.fornecedoresSelecionados = Parametros.fornecedorSugestao.ToString();
                }

                // REALIZA O TRATAMENTO CASO HAVER 
                mensagemErro = toySugestao.ValidaParametros(Parametros);
                // Validation returns a list of messages. Zero or one message lets generation
                // continue, and two or more end the request with 400 carrying the whole list.
                if (mensagemErro.Count <= 1)
                {
                    // RETORNA O PERIODO DE SEMANAS
                    var toyDataSemanaModulo = new ToyDataSemanaModulo();
                    // Combines the screen parameters with the week period for this company and
                    // branch into the full parameter object passed to the generator; the period
                    // has to exist before the error check that follows.
                    ToySugestaoParametros parametrosCompleto = new ToySugestaoParametros(Parametros, toyDataSemanaModulo.RetornaPeriodoSemanas(Parametros.empresa, Parametros.revenda));
                    // SE SUGESTAO AUTOMATICA E DATA INICIAL E FINAL FOREM 0 E SE NAO HOUVER NENHUMA SEMANA CADASTRADA NA TOYDATASEMANA 
                    if (parametrosCompleto.periodoSemanas.temErro)
                    {
                        // The period's error text is wrapped as a warning and returned with 400,
                        // so no suggestion is generated.
                        return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(parametrosCompleto.periodoSemanas.msgErro));
                    }

                    // Runs only after validation and the period check have both passed; the string
                    // it returns, which the summary describes as the suggestion number, becomes
                    // the 200 body.
                    string retorno = toySugestao.GerarToySugestao(parametrosCompleto);

                    return Ok(retorno);
                }
                else
                {
                    // On this path the period lookup and generation are skipped entirely.
                    return BadRequest(mensagemErro);
                }
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Exceptions thrown by validation, the period lookup or generation land here
                // instead of in the 400 branches above.
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Retorna o status da sugestão
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Usuario">Usuario da Conexao</param>
        /// <returns></returns>
        [Obsolete("A sugestao de compra nao grava mais o log na gerdefault, com isso esse endpoint nao retorna mais o log")]
        [HttpGet, Route("ObterStatusToySugestao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(StatusClassificacaoEstoque))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<StatusClassificacaoEstoque> ObterStatusToySugestao(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // No lookup is made: every call gets the same status, marked as finished without
                // error, stamped with the server's current local time and carrying a fixed text.
                return Ok(new StatusClassificacaoEstoque
                {
                    concluido = true,
                    erro      = false,
                    dtaRegistro = DateTime.Now,
                    mensagem = "Nao existe log"
                });
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Seleciona sugestões para um combobox com radio buttons
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Sugestao"></param>
        /// <param name="Opcao"></param>
        /// <returns></returns>
        [HttpGet, Route("SelecionaSelrozoSugestao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaSelrozoSugestao(int Empresa, int Revenda, int Sugestao = 0, int Opcao = 0)
        {
            try
            {
                SelRegistro slRegistro = null;
                // Opcao 0, the default, picks the purchase suggestion screen selection; any other
                // value, such as 1 or -1, picks the customer service selection.
                if (Opcao == 0) // PARA TELA SUGESTAO DE COMPRA
                {
                    slRegistro = SelRegistroToySugestaoModulo.SelRegistroToySugestao(Empresa, Revenda, Sugestao);
                }
                else // PARA TELA ATENDIMENTO CLIENTE
                {
                    slRegistro = SelRegistroToySugestaoModulo.SelRegistroToySugestaoAtendimentoCliente(Empresa, Revenda, Sugestao);
                }
                // Whichever selection was chosen is executed before being returned.
                slRegistro.execute();

                return Ok(slRegistro);
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Metodo que captura os dados de um pedido de compra
        /// </summary>
        /// <param name="Empresa">Empresa.</param>
        /// <param name="Revenda">Revenda.</param>
        /// <param name="Sugestao">Nr Sugestao</param>
        /// <returns></returns>
        [HttpGet, Route("ToySugestaoCompra/{Empresa}/{Revenda}/{Sugestao}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ToySugestaoDetalhes))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToySugestaoDetalhes> ToySugestaoCompra(int Empresa, int Revenda, int Sugestao)
        {
            try
            {
                // The three-argument constructor binds the module to one suggestion number, which
                // GetToySugestaoCompra then reads without further arguments.
                var toySugestaoModulo = new ToySugestaoModulo(Empresa, Revenda, Sugestao);
                return Ok(toySugestaoModulo.GetToySugestaoCompra());
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Metodo que captura o numero da ultima sugestao no banco 
        /// </summary>
        /// <param name="Empresa">Empresa.</param>
        /// <param name="Revenda">Revenda.</param>
        /// <returns></returns>
        [HttpGet, Route("GetUltimaToySugestaoCompra/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(int))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> GetUltimaToySugestaoCompra(int Empresa, int Revenda)
        {
            try
            {
                var toySugestaoModulo = new ToySugestaoModulo(Empresa, Revenda);
                // Returns the number found by the module for this company and branch as the 200
                // body.
                return Ok(toySugestaoModulo.GetUltimaToySugestaoCompra());
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Metodo que captura os itens de um pedido de compra
        /// </summary>
        /// <param name="Empresa">Empresa.</param>
        /// <param name="Revenda">Revenda.</param>
        /// <param name="Sugestao">Nr Sugestao</param>
        /// <returns></returns>
        [HttpGet, Route("ToySugestaoItens/{Empresa}/{Revenda}/{Sugestao}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ToySugestaoItens))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToySugestaoItens> ToySugestaoItens(int Empresa, int Revenda, int Sugestao)
        {
            try
            {
                var toySugestaoModulo = new ToySugestaoModulo(Empresa, Revenda, Sugestao);
                // Uses the same module binding as ToySugestaoCompra but calls GetToySugestao,
                // which the endpoint documents as the suggestion's items.
                return Ok(toySugestaoModulo.GetToySugestao());
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Alterar observações na sugestão de compra.
        /// </summary>
        /// <param name="Sugestao">Preencher a observação do 1, 2 ou 3 momento.</param>
        /// <returns></returns>
        [HttpPut, Route("PutToySugestao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutToySugestao(ToySugestaoDetalhes Sugestao)
        {
            try
            {
                // Company, branch and number come from the body itself, so one object both
                // identifies the suggestion and carries the new observations.
                var toySugestaoModulo = new ToySugestaoModulo(Sugestao.empresa, Sugestao.revenda, Sugestao.sugestao);

                // PodeAlterar is checked before AtualizaSugestao. With two or more messages
                // nothing is written and 400 returns them, while zero or one message lets the
                // update run.
                mensagemErro = toySugestaoModulo.PodeAlterar();
                if (mensagemErro.Count <= 1)
                {
                    toySugestaoModulo.AtualizaSugestao(Sugestao);
                    // The success text is built with string.Format from a fixed name.
                    return Ok(string.Format("{0} alterado com sucesso!", "Sugestão Selrozo"));
                }
                else
                {
                    return BadRequest(mensagemErro);
                }

            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Exclui uma sugestão de compra.
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <param name="Sugestao">Nr Sugestao</param>
        /// <returns></returns>
        [HttpDelete, Route("DeletarSugestaoCompra/{Empresa}/{Revenda}/{Sugestao}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarSugestaoCompra(int Empresa, int Revenda, int Sugestao)
        {
            try
            {
                // This action makes no check before deleting: if the module does not throw, the
                // success message below is returned; if it throws, the catch answers instead.
                new ToySugestaoModulo(Empresa, Revenda, Sugestao).DeleteToySugestao();

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Sugestão de compras"));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obtém a planilha em excel da sugestão de compra.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Sugestao"></param>
        /// <returns>Url do arquivo Excel.</returns>
        [HttpGet]
        [Route("ObterPlanilhaSugestaoCompra/{Empresa}/{Revenda}/{Sugestao}/{Resumo}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RetornaPlanilhaExcel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaPlanilhaExcel> ObterPlanilhaSugestaoCompra(int Empresa, int Revenda, int Sugestao, string Resumo)
        {
            try
            {
                // Resumo is upper-cased before the comparison, so "s" and "S" pass true as the
                // module's last argument and "N" or any other text passes false.
                var modulo = new ToySugestaoRelatoriosModulo(Empresa, Revenda, Sugestao, Resumo.ToUpper() == "S");

                var toyDataSemanaModulo = new ToyDataSemanaModulo();
                // The period is computed before the template check and is later passed to the
                // spreadsheet generator; if it has an error, the request stops before any file
                // check.
                var periodoSemanas = toyDataSemanaModulo.RetornaPeriodoSemanas(Empresa, Revenda);

                if (periodoSemanas.temErro)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodoSemanas.msgErro));
                }

                // The spreadsheet depends on the RelatorioSugestao template, whose presence is
                // checked by the enum member's name before anything is generated.
                if (new ToyArquivoTemplateModulo().VerificarArquivo(ToyTemplate.RelatorioSugestao.ToString()))
                {
                    var planilha = modulo.GeraPlanilhaExcel(periodoSemanas);
                    return Ok(new r<RetornaPlanilhaExcel>(planilha));
                }
                else
                {
                    // The warning includes the enum member's name so it shows which template is
                    // missing.
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não foi encontrado o template " + ToyTemplate.RelatorioSugestao.ToString() + " (toy_arquivo_template)."));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the template check or from spreadsheet generation reach this
                // handler.
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obtém o relatório em PDF da sugestão de compra.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Sugestao"></param>
        /// <returns>Arquivo PDF.</returns>
        [HttpGet]
        [Route("ObterRelatorioSugestaoCompra/{Empresa}/{Revenda}/{Sugestao}/{Resumo}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FileContentResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterRelatorioSugestaoCompra(int Empresa, int Revenda, int Sugestao, string Resumo)
        {
            try
            {
                // Same Resumo rule as the spreadsheet endpoint: "s" or "S" gives true, any other
                // text gives false.
                var modulo = new ToySugestaoRelatoriosModulo(Empresa, Revenda, Sugestao, Resumo.ToUpper() == "S");

                var toyDataSemanaModulo = new ToyDataSemanaModulo();
                // Same period check as the spreadsheet endpoint, but no template check is made for
                // the PDF.
                var periodoSemanas = toyDataSemanaModulo.RetornaPeriodoSemanas(Empresa, Revenda);

                if (periodoSemanas.temErro)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodoSemanas.msgErro));
                }

                byte[] arquivoByte = modulo.GeraRelatorioPdf(periodoSemanas);
                // A null byte array means the generator produced no report, and it is answered
                // with a 400 warning instead of an empty file.
                if (arquivoByte == null)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não gerou o relatório, nenhum dado encontrado."));
                }
                else
                {
                    // Sends the bytes as a download with the PDF content type and a fixed file
                    // name, the same for every suggestion number.
                    return File(arquivoByte, "application/pdf", "ObterRelatorioSugestaoCompra.pdf");
                }
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Seleciona os tipo de pedidos por marca.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("SelecionarTipoPedidoPorMarca/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<string>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<string>> SelecionarTipoPedidoPorMarca(int empresa, int revenda)
        {
            try
            {
                // Built with no arguments; company and branch are passed to the method call
                // instead of the constructor.
                var toySugestaoModulo = new ToySugestaoModulo();

                var lista = toySugestaoModulo.SelecionarTipoPedidoPorMarca(empresa, revenda);

                // The list of strings is returned directly, without the r wrapper used for the
                // supplier list.
                return Ok(lista);
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        #endregion
    }
}
