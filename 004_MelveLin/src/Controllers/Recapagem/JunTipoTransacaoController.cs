using MelveLin.DTO.Models.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.Faturamento;
using MelveLin.Recapagem;
using MelveLin.Recapagem.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Recapagem
{
    /// <summary>
    /// Same pattern as JunPedidoNf: each action forwards to the module and maps any exception
    /// through ExceptionManager, falling back to 500 when no status is given.
    /// </summary>
    [Route("Recapagem/JunTipoTransacao")]
    [ApiController]
    public class JunTipoTransacaoController : ControllerBase
    {
        /// <summary>
        /// Created per controller instance, which ASP.NET Core builds per request, so no module
        /// state is shared across requests.
        /// </summary>
        private readonly JunTipoTransacaoModulo modulo = new JunTipoTransacaoModulo();
        /// <summary>
        /// Not used by the shown actions; the URL prefix comes only from the Route attribute.
        /// </summary>
        private const string rota = "Recapagem/JunTipoTransacao";

        /// <summary>
        /// Lista dos registros da JunTipoTransacao para a empresa e revenda selecionada.
        /// </summary>
        /// <param name="Empresa" example="1">Código da empresa que deseja filtrar os cadastros.</param>
        /// <param name="Revenda" example="1">Código da revenda que deseja filtrar os cadastros.</param>
        /// <returns>
        /// <para>Uma lista bidiemensional com os registros de JunTipoTransacao.</para>
        /// </returns>
        [ProducesResponseType(typeof(List<JunTipoTransacaoModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        public ActionResult<List<JunTipoTransacaoModel>> ListaRegistrosJunTipoTransacao(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaJunTipoTransacao(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }

        }

        /// <summary>
        /// Obtém um registro específico da JunTipoTransacao de acordo com o identificador informado.
        /// </summary>
        /// <remarks>
        /// O identificador do registro somente necessita dos códigos abaixo:
        /// - Empresa
        /// - Revenda
        /// - Tipo de Transação
        /// </remarks>
        /// <returns>
        /// <para>Um objeto com os dados da JunTipoTransacao selecionado.</para>
        /// </returns>
        [ProducesResponseType(typeof(JunTipoTransacaoModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        public ActionResult<JunTipoTransacaoModel> ObtemRegistroJunTipoTransacao(JunTipoTransacaoBaseModel Identificador)
        {
            try
            {
                // The record is looked up by the identifier object in the body, which needs only
                // Empresa, Revenda and Tipo de Transação.
                return Ok(modulo.ObterRegistroJunTipoTransacao(Identificador));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }

        }

        /// <summary>
        /// Insere um registro de JunTipoTransacao
        /// </summary>
        /// <param name="Registro">Objeto JunTipoTransacao.</param>
        /// <returns>
        /// Uma mensagem de confirmação do registro inserido.
        /// </returns>
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        public ActionResult<string> CriaRegistroJunTipoTransacao(JunTipoTransacaoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroJunTipoTransacao(Registro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }

        }

        /// <summary>
        /// Altera um registro de JunTipoTransacao com os dados recebidos.
        /// </summary>
        /// <remarks>
        ///* Chave de pesquisa
        ///* Empresa
        ///* Revenda
        ///* Tipo de Transação
        /// </remarks>
        /// <returns>
        /// <para>Uma mensagem confirmando que o registo foi alterado.</para>
        /// </returns>
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        public ActionResult<string> AlteraRegistroJunTipoTransacao(JunTipoTransacaoEstruturaUpdateModel Registro)
        {
            try
            {
                // The key in IdentificadorRegistro selects the row and NovosDadosRegistro supplies
                // the new values, so the search key and the changed data can differ.
                return Ok(modulo.AlteraRegistroJunTipoTransacao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Deleta o registro selecionado pela chave primária.
        /// </summary>
        /// <param name="empresa">Empresa do registro</param>
        /// <param name="revenda">Revenda do registro</param>
        /// <param name="tipoTransacao">Tipo de transação do registro</param>
        /// <returns>
        /// Mensagem de confirmação do sucesso da exclusão do registro
        /// </returns>
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("DELETE")]
        [Route("DeletaRegistro/{empresa}/{revenda}/{tipoTransacao}")]
        public ActionResult<string> DeletaRegistroJunTipoTransacao(int empresa, int revenda, string tipoTransacao)
        {
            // The transaction type is a string route segment, unlike the integer company and
            // dealership codes.
            try
            {
                return Ok(modulo.DeletaRegistroJunTipoTransacao(empresa, revenda, tipoTransacao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Seleciona os tipos de transações existente.
        /// </summary>
        /// <param name="pFiltro">Objeto TIpoTransação para seleção.</param>
        /// <returns>
        /// Retorna um objeto de SelRegistro com os registros encontrados.
        /// </returns>
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("POST")]
        [Route("SelecionaTipoTransacao")]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(FatTipoTransacao pFiltro)
        {
            try
            {
                // The filter object goes straight to the FatTipoTransacao selector; the result
                // must have execute called before it is returned, or the response carries no rows.
                var vRetorno = FatTipoTransacao.SelRegistroFatTipoTransacao(pFiltro,9,false);
                vRetorno.execute();

                // The SelRegistro object itself is serialized as the response body after
                // execution.
                return Ok(vRetorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
