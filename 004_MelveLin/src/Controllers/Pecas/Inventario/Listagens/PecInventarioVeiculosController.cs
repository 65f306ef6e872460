// System imports
using System;
using System.Collections.Generic;

// Framework imports
using Microsoft.AspNetCore.Mvc;

// Application imports
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Modulos.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;

namespace MelveLin.Controllers.Pecas.Inventario.Listagens
{
    /// <summary>
    /// Exposes the vehicle inventory listing endpoints. Every action catches any exception and
    /// sends it back through ExceptionManager as an HTTP status and body, so no error leaves these
    /// actions unhandled.
    /// </summary>
    [Route("Pecas/Inventario/Listagens/InventarioVeiculos")]
    [ApiController]
    public class PecInventarioVeiculosController : ControllerBase
    {
        private const string rota = "Pecas/Inventario/Listagens/InventarioVeiculos";

        /// <summary>
        /// ASP.NET Core creates a new controller for each request by default, so this module
        /// instance is not shared between requests.
        /// </summary>
        private readonly PecInventarioVeiculosModulo modulo = new();

        // Endpoints

        #region ObterConfiguracao(int empresa, int revenda, int usuario)

        /// <summary>
        /// Obtém a configuração do inventário de veículos.
        /// </summary>
        /// <param name="empresa">Número da empresa.</param>
        /// <param name="revenda">Número da revenda.</param>
        /// <param name="usuario">Número do usuário.</param>
        /// <returns>Configuração do inventário de veículos.</returns>
        [HttpGet]
        [Route("Configuracao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(PecConfiguracaoInventarioVeiculosModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecConfiguracaoInventarioVeiculosModel> ObterConfiguracao(int empresa, int revenda, int usuario)
        {
            try
            {
                // The empresa, revenda and usuario route values are passed to the module as they
                // arrive, with no check here, so 0 or negative numbers reach it unchanged.
                return Ok(modulo.ObterConfiguracao(empresa, revenda, usuario));
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // If the error result from ExceptionManager carries no status code, 500 is used,
                // so a failure is never returned as 200.
                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion

        #region ImprimirRelatorio(PecParametrosInventarioVeiculos parametros)

        /// <summary>
        /// Imprime o relatório de inventário de veículos.
        /// </summary>
        /// <param name="parametros">Parâmetros do inventário de veículos.</param>
        /// <returns>Relatório PDF do inventário de veículos.</returns>
        [HttpPost]
        [Route("ImprimirRelatorio")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirRelatorio(PecParametrosInventarioVeiculos parametros)
        {
            try
            {
                // The report is built from the posted parameters inside the try block. An error
                // while building it or rendering the PDF becomes an error response, not a partial
                // file.
                RelatorioPecInventarioVeiculos relatorio = new(parametros);

                // The timestamp uses the server's local clock. Its format string starts with "-",
                // so the file name gets two dashes, as in
                // RelatorioInventarioVeiculos--yyyyMMdd-HHmmss.pdf. Changing the format changes
                // the names clients receive.
                return File(relatorio.GeraRelatorio(), "application/pdf", $"RelatorioInventarioVeiculos-{DateTime.Now:-yyyyMMdd-HHmmss}.pdf");
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion

        #region ObterCsvInventarioVeiculos(PecParametrosInventarioVeiculos parametros)

        /// <summary>
        /// Obtém um arquivo em formato CSV com o log do inventário de veículos.
        /// </summary>
        /// <param name="parametros">Parâmetros do inventário de veículos.</param>
        /// <returns>Arquivo CSV do log do inventário de veículos.</returns>
        [HttpPost]
        [Route("ObterCsvInventarioVeiculos")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ObterCsvInventarioVeiculos(PecParametrosInventarioVeiculos parametros)
        {
            try
            {
                // The whole CSV is built in memory as one byte array before anything is sent. A
                // failure here therefore yields an error status, never a cut-off file.
                byte[] resposta = modulo.ObterCsvInventarioVeiculos(parametros);
                // Served as application/octet-stream, not text/csv, so clients treat it as a raw
                // download. The name follows the same double-dash timestamp pattern as the PDF
                // report.
                return File(resposta, "application/octet-stream", $"LogInventarioVeiculos-{DateTime.Now:-yyyyMMdd-HHmmss}.csv");
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion

        #region ObterListaAgendaProcessos()

        /// <summary>
        /// Obtém a lista de agendamento de processos do inventário.
        /// </summary>
        /// <returns>Lista de registros de agendamento de processo.</returns>
        [HttpGet]
        [Route("AgendaProcessos/ObterLista")]
        [ProducesResponseType(200, Type = typeof(List<PecAgendaInventarioVeiculosModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecAgendaInventarioVeiculosModel>> ObterListaAgendaProcessos()
        {
            try
            {
                // This list comes from a static call, not from the modulo field, so it does not
                // depend on the instance created for this controller.
                return Ok(PecAgendaInventarioVeiculosModulo.ObterListaAgendaProcessos());
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion

        #region GravarAgendaProcesso(PecAgendaInventarioVeiculosModel agendaProcesso, bool forcarAlteracaoDoMetodo)

        /// <summary>
        /// Grava um registro de agendamento de processo do inventário.
        /// </summary>
        /// <param name="agendaProcesso">Registro de agendamento de processo.</param>
        /// <param name="forcarAlteracaoDoMetodo">Indica se deve forçar a alteração do método de cálculo do estoque (true) ou questionar o usuário (false).</param>
        /// <returns>A chave primária gerada.</returns>
        [HttpPost]
        [Route("AgendaProcessos/Gravar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarAgendaProcesso(PecAgendaInventarioVeiculosModel agendaProcesso, bool forcarAlteracaoDoMetodo)
        {
            try
            {
                // The flag is passed through unchanged. With false, the choice about changing the
                // stock calculation method is left to the user, as the parameter doc says. The
                // response body is the key string returned by the module.
                return Ok(PecAgendaInventarioVeiculosModulo.GravarAgendaProcesso(agendaProcesso, forcarAlteracaoDoMetodo));
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion

        #region SelRegistroEmpresaRevendaUsuario(UsuariosModulo parametros, int usuario)

        /// <summary>
        /// Seleciona um registro de empresa/revenda de um usuário e retorna o onde do select.
        /// </summary>
        /// <param name="parametros">Objeto com os parâmetros de pesquisa.</param>
        /// <returns>Objeto com os dados do SELECT.</returns>
        [HttpPost]
        [Route("SelRegistroEmpresaRevendaUsuario/{usuario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevendaUsuario(UsuariosModulo parametros, int usuario)
        {
            try
            {
                // The usuario from the route and the posted parametros go to a new UsuariosModulo
                // together with fixed arguments. Those constants are part of this call's contract
                // and must stay in step with SelRegistroEmpresaRevendaUsuario.
                return Ok(new UsuariosModulo().SelRegistroEmpresaRevendaUsuario(parametros, 84290, usuario, 0, true));
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion

        #region SelRegistroFatTipoTransacao(FatTipoTransacao parametros)

        /// <summary>
        /// Seleciona um registro de tipo de transação e retorna o onde do select.
        /// </summary>
        /// <param name="parametros">Objeto com os parâmetros de pesquisa.</param>
        /// <returns>Objeto com os dados do SELECT.</returns>
        [HttpPost]
        [Route("SelRegistroFatTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFatTipoTransacao(FatTipoTransacao parametros)
        {
            try
            {
                // The lookup is built with fixed arguments, which keep this screen's transaction
                // type search the same on every call.
                SelRegistro resposta = FatTipoTransacao.SelRegistroFatTipoTransacao(parametros, 6, false);
                // Unlike the other lookups, here the SelRegistro is run explicitly before being
                // returned. Leaving out this call would return the object without that step.
                resposta.execute();

                return Ok(resposta);
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion

        #region SelRegistroSituacao(SelRegistroVeiSituacaoRequest parametros)

        /// <summary>
        /// Seleciona os dados de um registro de situação e retorna o onde do select.
        /// </summary>
        /// <param name="parametros">Objeto com os parâmetros de pesquisa.</param>
        /// <returns>Objeto com os dados do SELECT.</returns>
        [HttpPost]
        [Route("SelRegistroSituacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSituacao(SelRegistroVeiSituacaoRequest parametros)
        {
            try
            {
                // The module is built with null and its result is returned directly. The fixed
                // arguments set this screen's search and are not taken from the request.
                VeiSituacaoModulo veiSituacao = new(null);
                return Ok(veiSituacao.SelRegistroSituacao(parametros, true, 1));
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion

        #region SelRegistroCategoriaVeiculo(SelRegistroCategoriaVeiculoModel parametros)

        /// <summary>
        /// Seleciona os dados de uma categoria do veículo e retorna o onde do select.
        /// </summary>
        /// <param name="parametros">Parâmetros de pesquisa.</param>
        /// <returns>Objeto com os dados do SELECT.</returns>
        [HttpPost]
        [Route("SelRegistroCategoriaVeiculo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoriaVeiculo(SelRegistroCategoriaVeiculoModel parametros)
        {
            try
            {
                VeiCategoriaVeiculoModulo veiCatVeiculo = new();

                // A new category module is created per call. The fixed arguments are passed
                // unchanged alongside the request parameters.
                return Ok(veiCatVeiculo.SelRegistroCategoriaVeiculo(parametros, true, 0));
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion
    }
}
