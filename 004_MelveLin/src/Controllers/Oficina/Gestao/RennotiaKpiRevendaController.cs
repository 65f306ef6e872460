#region << Using's >>
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Oficina.Gestao.Modulos;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
#endregion

namespace MelveLin.Controllers.Oficina.Gestao
{
    /// <summary>
    /// Classe controller de RennotiaKpiRevenda
    /// </summary>
    [Route("Oficina/Gestao/RennotiaKpiRevenda")]
    [ApiController]
    public class RennotiaKpiRevendaController : ControllerBase
    {
        /// <summary>
        /// Rota do Controller
        /// </summary>
        private const string rota = "Oficina/Gestao/RennotiaKpiRevenda";

        #region Declaração de modulos
        /// <summary>
        /// Módulo
        /// </summary>
        private readonly RennotiaKpiRevendaModulo modulo = new RennotiaKpiRevendaModulo();
        #endregion

        #region << CRUD PADRÃO >>

        #region << Lista Registros >>

        /// <summary>
        /// Listar todos os Registros
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <response code="200">Listar todos os Registros</response>
        /// <response code="500">Erro interno do servidor</response>
        [HttpGet, Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaKpiRevendaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RennotiaKpiRevendaModel>> ListaRegistrosRennotiaKpiRevenda(int Empresa, int Revenda)
        {
            // Same error pattern as every action here: exceptions become responses through
            // RetornaMensagemDeErro, and a missing status code falls back to 500.
            try
            {
                // Dealership KPIs are scoped by company and dealership, so both route values are
                // required and only that dealership's records come back.
                return Ok(modulo.ObterListaRennotiaKpiRevenda(Empresa, Revenda));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Lista Registros Detalhada >>

        /// <summary>
        /// Listar todos os Registros Detalhados
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <response code="200">Listar todos os Registros Detalhados</response>
        /// <response code="500">Erro interno do servidor</response>
        [HttpGet, Route("ListaDetalhada/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaKpiRevendaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RennotiaKpiRevendaDetalhadaModel>> ObterListaDetalhadaRennotiaKpiRevenda(int Empresa, int Revenda)
        {
            try
            {
                // The action's return type is the detailed model, while the ProducesResponseType
                // attribute above declares the plain model; API documentation built from the
                // attribute will show the plain shape.
                return Ok(modulo.ObterListaDetalhadaRennotiaKpiRevenda(Empresa, Revenda));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Obtem Registro >>

        /// <summary>
        /// Retorna o registro com as informações do identificador solicitado
        /// </summary>
        /// <param name="Identificador">Identificador da entidade solicitada</param>
        /// <response code="200">Retorna o registro com as informações do identificador solicitado</response>
        /// <response code="500">Erro interno do servidor</response>
        [HttpPost, Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(RennotiaKpiRevendaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RennotiaKpiRevendaModel> ObtemRegistroRennotiaKpiRevenda(RennotiaKpiRevendaBaseModel Identificador)
        {
            try
            {
                // The composite identifier is sent in the POST body, which keeps the route fixed
                // no matter how many key fields the model has.
                return Ok(modulo.ObterRegistroRennotiaKpiRevenda(Identificador));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Cria Registro >>

        /// <summary>
        /// Cria um novo registro com os dados informados
        /// </summary>
        /// <param name="Registro">Modelo criado com os dados a serem inseridos</param>
        /// <response code="200">Caso o registro seja inserido corretamente ele retornará o identificador do novo registro</response>
        /// <response code="500">Erro interno do servidor</response>
        /// <response code="412">Caso ocorra algum erro de comparação no campo identificador</response>
        [HttpPost, Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroRennotiaKpiRevenda(RennotiaKpiRevendaModel Registro)
        {
            try
            {
                // The returned string is the module's result for the insert, expected to be the
                // new record's identifier.
                return Ok(modulo.CriaRegistroRennotiaKpiRevenda(Registro));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Altera Registro >>

        /// <summary>
        /// Altera as informações do registro informado pelo identificador com os dados informados
        /// </summary>
        /// <param name="Registro">Modelo com os novos dados a serem alterados e o modelo identificador do registro</param>
        /// <response code="200">Caso o registro seja alterado corretamente ele retornará uma mensagem de alteração do registro</response>
        /// <response code="500">Erro interno do servidor</response>
        /// <response code="412">Caso ocorra algum erro de comparação no campo identificador</response>
        [HttpPut, Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroRennotiaKpiRevenda(RennotiaKpiRevendaEstruturaUpdateModel Registro)
        {
            try
            {
                // New data and the target identifier travel together in the body; the module uses
                // the identifier to locate the row, and a comparison failure surfaces as 412.
                return Ok(modulo.AlteraRegistroRennotiaKpiRevenda(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Exclui Registro >>

        /// <summary>
        /// Exclui um registro com os dados informados no identificador
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <param name="CodKpiRev">CodKpiRev</param>
        /// <param name="CodKpiFab">CodKpiFab</param>
        /// <response code="200">Caso o registro seja excluido corretamente ele retornará uma mensagem de exclusão de registro</response>
        /// <response code="500">Erro interno do servidor</response>
        /// <response code="412">Caso ocorra algum erro de comparação no campo identificador</response>
        [HttpDelete, Route("ExcluiRegistro/{Empresa}/{Revenda}/{CodKpiRev}/{CodKpiFab}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroRennotiaKpiRevenda(int Empresa, int Revenda, int CodKpiRev, int CodKpiFab)
        {
            try
            {
                // Deletion needs the full four-part key. A dealership KPI is identified by
                // company, dealership, its own code and the factory KPI code, and all four come
                // from the route.
                return Ok(modulo.ExcluiRegistroRennotiaKpiRevenda(Empresa, Revenda, CodKpiRev, CodKpiFab));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region << Seleção Zoom >>
        /// <summary>
        /// Retorna os dados referentes a tela de consulta
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <response code="200">Retorna os dados referentes a tela de consulta</response>
        /// <response code="500">Erro interno do servidor</response>
        [HttpGet, Route("SelRegistro/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistro(int Empresa, int Revenda)
        {
            try
            {
                // Lookup screen data, restricted to the given company and dealership, unlike the
                // factory controller's parameterless version.
                return Ok(modulo.SelRegistro(Empresa, Revenda));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #endregion

        #region << ROTAS FIXAS >>


        #region << Obtem Lista de Plano de Ação >>
        /// <summary>
        /// Obtem lista de plano de ação para um registro de KPI Revenda.
        /// </summary>
        /// <returns>Retorna a lista de plano de ação requisitado.</returns>
        /// <param name="Empresa">Identificador da empresa que será buscado os planos de ação.</param>
        /// <param name="Revenda">Identificador de revenda do KPI para buscar os planos de ação.</param>
        /// <param name="CodKpiRev">Identificador do KPI que será buscado as Planos de Ação</param>
        /// <response code="200">Retorna a lista de plano de ação requisitado.</response>
        /// <response code="500">Erro interno do servidor.</response>
        [HttpGet, Route("ObtemListaPlanoAcao/{Empresa}/{Revenda}/{CodKpiRev}")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaKpiRevendaPlanoAcaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RennotiaKpiRevendaPlanoAcaoModel>> ObtemRegistroRennotiaKpiRevenda(int Empresa, int Revenda, int CodKpiRev)
        {
            try
            {
                // The method name matches ObtemRegistroRennotiaKpiRevenda above; the two are told apart
                // by their parameters, and each has its own route attribute, so they map to
                // separate endpoints.
                return Ok(modulo.ObterListaPlanoAcao(Empresa, Revenda, CodKpiRev));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        /// <summary>
        /// Fechar KPI na revenda 
        /// </summary>
        /// <param name="request">Objeto da requisição</param>
        /// <response code="200">Retorna a mensagem do fechamento do KPI.</response>
        /// <response code="500">Erro interno do servidor.</response>
        [HttpPost, Route("FecharKpi")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> FecharKpi(RennotiaKpiRevendaFechaKpiModel request)
        {
            try
            {
                // Unlike the other actions, the module's result is returned directly rather than
                // through Ok(). Its implicit conversion to ActionResult<string> still produces a
                // 200 with the string as the body.
                return modulo.FecharKpi(request);
            }
            catch (Exception error)
            {
                // A failure while closing the period is mapped the same way as in the other
                // actions, so the module can signal a business-rule rejection through the status
                // code it sets.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #region << ObtemResumoPlanoAcao >>
        /// <summary>
        /// Obtem resumo de plano de ação para um registro de KPI Revenda.
        /// </summary>
        /// <returns>Retorna os dados de resumo do plano de ação requisitado.</returns>
        /// <param name="Empresa">Identificador da empresa que será buscado os planos de ação.</param>
        /// <param name="Revenda">Identificador de revenda do KPI para buscar os planos de ação.</param>
        /// <param name="CodKpiRev">Identificador do KPI que será buscado as Planos de Ação</param>
        /// <response code="200">Retorna os dados de resumo do plano de ação requisitado.</response>
        /// <response code="500">Erro interno do servidor.</response>
        [HttpGet, Route("ObtemResumoPlanoAcao/{Empresa}/{Revenda}/{CodKpiRev}")]
        [ProducesResponseType(200, Type = typeof(RennotiaKpiRevendaResumoPlanoAcaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RennotiaKpiRevendaResumoPlanoAcaoModel> ObtemResumoPlanoAcao(int Empresa, int Revenda, int CodKpiRev)
        {
            try
            {
                // The summary covers the same company, dealership and KPI scope as
                // ObtemListaPlanoAcao, so the two results describe the same set of action plans.
                return Ok(modulo.ObterResumoPlanoAcao(Empresa, Revenda, CodKpiRev));
            }
            catch (Exception error)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #endregion
    }
}
