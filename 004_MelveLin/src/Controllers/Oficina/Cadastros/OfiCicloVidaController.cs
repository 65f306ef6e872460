/*
 * Serves the "OfiCicloVida" HTTP endpoints for listing, reading, creating, changing, deleting,
 * searching and processing life-cycle records, and for the pickers that go with them. Each action
 * hands its bound input to one shared CicloVidaModulo and wraps whatever the module returns in a
 * 200 response. All actions except ObterSelRegistroTiposSituacoes catch any exception in the same
 * way. ExceptionManager.RetornaMensagemDeErro turns the exception into a status and body, and the
 * status falls back to 500 when none is set. SelRegistroVeiModelo is the one action that builds
 * its own VeiModeloModulo instead of using the shared field.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// The class-level template is the constant below, and every action route is appended to it.
    /// For example, the list action answers GET OfiCicloVida/Lista and the delete action answers
    /// DELETE OfiCicloVida/ExcluiRegistroOfiCicloVida/5.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class OfiCicloVidaController : ControllerBase
    {
        /// <summary>
        /// This has to be a const because attribute arguments must be compile-time constants, so a
        /// readonly field could not be passed to Route.
        /// </summary>
        private const string rota = "OfiCicloVida";

        /// <summary>
        /// ASP.NET Core creates controllers per request by default, so this initializer gives each
        /// request its own CicloVidaModulo instance.
        /// </summary>
        private readonly CicloVidaModulo cicloVidaModulo = new CicloVidaModulo();

        /// <summary>
        /// Rota para listar lista de registros ofi_CicloVida
        /// </summary>
        /// <returns>
        ///     <para>Lista de Registros (List[OfiCicloVidaModel])</para>
        /// </returns>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao consultar lista de registros de ofi_CicloVida</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<OfiCicloVidaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiCicloVidaModel>> ListaRegistrosOfiCicloVida()
        {
            // The module call sits inside the try so that any failure in the module or the layers
            // below it reaches the shared error mapping instead of escaping the action.
            try
            {
                // The module's list becomes the 200 body as it is, so an empty list is returned as
                // an empty JSON array rather than as an error.
                return Ok(cicloVidaModulo.ListaRegistrosOfiCicloVida());
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into a result object whose StatusCode
                // may be null and whose Value becomes the response body.
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result has a status, that status is used; for example, a result
                // with StatusCode 412 answers 412 with its Value. A null status answers 500.
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para obter registro em ofi_CicloVida por Identificador
        /// </summary>
        /// <returns>
        ///     <para>Registro (OfiCicloVidaModel)</para>
        /// </returns>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao obter registro OfiCicloVida por Identificador</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(OfiCicloVidaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiCicloVidaModel> ObtemRegistroOfiCicloVida(OfiCicloVidaBaseModel Identificador)
        {
            try
            {
                // The lookup is a POST, so the identifier model is bound from the JSON body, which
                // [ApiController] infers for complex parameter types. The module decides what
                // happens when no record matches.
                return Ok(cicloVidaModulo.ObterRegistroOfiCicloVida(Identificador));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para criar registro em ofi_CicloVida
        /// </summary>
        /// <param name="Registro"></param>
        /// <returns>
        ///     <para>Registro incluído (int)</para>
        /// </returns>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao criar registro OfiCicloVida</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroOfiCicloVida(OfiCicloVidaModel Registro)
        {
            try
            {
                // The value returned by CriaRegistroOfiCicloVida is serialized as the body
                // whatever its runtime type is. Validation of the incoming model is left to
                // [ApiController] model-state checks and to the module.
                return Ok(cicloVidaModulo.CriaRegistroOfiCicloVida(Registro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para alterar registro em ofi_CicloVida
        /// </summary>
        /// <param name="Registro"></param>
        /// <returns>
        ///     <para>Mensagem de registro alterado com sucesso (string)</para>
        /// </returns>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao alterar registro OfiCicloVida</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroOfiCicloVida(OfiCicloVidaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update takes a separate structure model, not OfiCicloVidaModel, and the
                // module's result, a message per the doc comment, becomes the body.
                return Ok(cicloVidaModulo.AlteraRegistroOfiCicloVida(Registro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para excluir registro em ofi_CicloVida
        /// </summary>
        /// <param name="Id"></param>
        /// <returns>
        ///     <para>Mensagem de registro excluído com sucesso (string)</para>
        /// </returns>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao excluir registro OfiCicloVida</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpDelete]
        [Route("ExcluiRegistroOfiCicloVida/{Id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiCicloVida(int Id)
        {
            try
            {
                // Id comes from the route segment. A segment that is not an integer fails binding,
                // and [ApiController] then answers 400 before this body runs.
                return Ok(cicloVidaModulo.ExcluiRegistroOfiCicloVida(Id));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para selecionar registros de marca
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        [HttpPost("SelecionaMarca")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelecionaMarca(GerMarcaSelRegistro pFiltro)
        {
            try
            {
                // HttpPost("SelecionaMarca") supplies both the verb and the route segment. The
                // SelRegistro returned by the module is sent back as built.
                return Ok(cicloVidaModulo.SelecionaMarca(pFiltro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para obter registro em vw_VendedorFuncionario por campos selecionados
        /// </summary>
        /// <returns>
        ///     <para>Registro (MelveLin.Utils.CNPComponentes.SelRegistro)</para>
        /// </returns>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao obter registro vw_VendedorFuncionario por campos selecionados</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpPost("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroVendedor(VendedorSelRegistro pFiltro)
        {
            try
            {
                // The vendor picker filter goes straight through to the module, which builds the
                // SelRegistro for that lookup.
                return Ok(cicloVidaModulo.SelRegistroVendedor(pFiltro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para retornar lista de registros em ofi_cicloVida com filtro e paginação
        /// </summary>
        /// <param name="filtro">Dados do filtro.</param>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao pesquisar registro(s) de ciclo de vida.</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpPost("Pesquisa")]
        [ProducesResponseType(200, Type = typeof(List<OfiCicloVidaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiCicloVidaModel>> RetornaPesquisaCicloVida(FiltroOfiCicloVidaModel filtro)
        {
            try
            {
                // The "Pesquisa" route maps to the module's ObterListaOfiCicloVida. Filtering and
                // paging described by FiltroOfiCicloVidaModel are applied there, and the resulting
                // list is returned unchanged.
                return Ok(cicloVidaModulo.ObterListaOfiCicloVida(filtro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para obter registro em ofi_MaoObra por campos selecionados
        /// </summary>
        /// <returns>
        ///     <para>Registro (MelveLin.Utils.CNPComponentes.SelRegistro)</para>
        /// </returns>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao obter registro ofi_MaoObra por campos selecionados</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpPost("SelecionaMaoDeObra")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelecionaMaoDeObra(OfiMaoDeObraBuscaSelRegistro pFiltro)
        {
            try
            {
                // The action name SelecionaMaoDeObra and the module method
                // SelRegistroBuscaMaoDeObra differ, so a search for one name will not find the
                // other.
                return Ok(cicloVidaModulo.SelRegistroBuscaMaoDeObra(pFiltro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para retornar registro em ofi_cicloVida pelo codigo
        /// </summary>
        /// <param name="filtro">
        /// Filtro com o Codigo do ciclo de vida e a Revenda a ser consultada.
        /// </param>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao obter registro de ciclo de vida.</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpPost("SelRegistroCicloVida")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroCicloVida(OfiCicloVidaBuscaSelregistro filtro)
        {
            try
            {
                // The filter is bound from the body and passed on, and the module builds the
                // SelRegistro for the lookup by code and revenda.
                return Ok(cicloVidaModulo.SelRegistroCicloVida(filtro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Rota para retornar vendedores por escopo
        /// </summary>
        /// <param name="empresa">
        /// Codigo da empresa do escopo atual
        /// </param>
        /// <param name="revenda">
        /// Codigo do revenda do escopo atual
        /// </param>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao obter vendedores.</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpGet("ObterVendedores/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(IList<ObterVendedoresItemResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<ObterVendedoresItemResult>> ObterVendedores(int empresa, int revenda, [FromHeader] string nome = null, [FromHeader] string login = null)
        {
            try
            {
                // empresa and revenda come from the path, while nome and login are read from
                // optional request headers. They arrive as null when those headers are absent, and
                // the module receives them as they are.
                return Ok(cicloVidaModulo.ObterVendedores(empresa, revenda, nome, login));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Valida e processa dados de ciclos de vida
        /// </summary>
        /// <param name="filtro">
        /// Filtro para busca de processamento
        /// </param>
        /// <exception cref="Exception">
        ///     <para>412. Ocorreu um erro ao processar o(s) ciclo(s) de vida.</para>
        ///     <para>Mensagem de erro retornada da camada de dados</para>
        ///     <para>500. Internal Server Error</para>
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpPost("ProcessarCiclosVida")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ProcessarCiclosVida(ProcessamentoCicloVidaModel filtro)
        {
            try
            {
                // The non-generic ActionResult lets this action return whatever
                // ProcessarCiclosVida yields, and Ok serializes it as the body.
                return Ok(cicloVidaModulo.ProcessarCiclosVida(filtro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Obter registros de tipos de situações.
        /// </summary>
        /// <returns>
        ///     <para>Retorna um SelectFixo do tipo SelRegistroListaFixa</para>
        /// </returns>
        [HttpGet("ObterSelRegistroTiposSituacoes")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistroListaFixa<MelveLin.DTO.Results.Oficina.TipoSituacaoSelRegistroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistroListaFixa<MelveLin.DTO.Results.Oficina.TipoSituacaoSelRegistroModel>> ObterSelRegistroTiposSituacoes(string selecionados = "")
        {
            // There is no try/catch here, so an exception from the module leaves the action
            // through the framework pipeline instead of through ExceptionManager. When the query
            // omits selecionados, it defaults to an empty string.
            return Ok(cicloVidaModulo.ObterSelRegistroTiposSituacoes(selecionados));
        }

        ///  Selecionando veiModelo
        [HttpPost("SelRegistroVeiModelo")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroVeiModelo(MelveLin.Veiculo.Modulo.VeiModeloModulo pFiltro)
        {
            try
            {
                // A fresh VeiModeloModulo is created on each call, separate from the shared
                // cicloVidaModulo. The request body, itself bound as a VeiModeloModulo, is passed
                // to it as the filter.
                var Veic = new MelveLin.Veiculo.Modulo.VeiModeloModulo();
                return Ok(Veic.SelRegistroVeiModelo(pFiltro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// Inicia o ciclo de vida conforme o elemento definido pelo nível da marca
        /// </summary>
        /// <param name="CodigoOrigem">Código da origem do ciclo de vida</param>
        /// <param name="Usuario">Identificação do usuário</param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        [ProducesResponseType(200, Type = typeof(IniciarCicloVidaResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("IniciarCicloVida/{CodigoOrigem}/{Usuario}")]
        public ActionResult<IniciarCicloVidaResponse> IniciarCicloVida(int CodigoOrigem, int Usuario)
        {
            try
            {
                // CodigoOrigem and Usuario both come from route segments on a GET, and the
                // module's IniciarCicloVidaResponse becomes the 200 body.
                return Ok(cicloVidaModulo.IniciarCicloVida(CodigoOrigem, Usuario));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }
    }
}
