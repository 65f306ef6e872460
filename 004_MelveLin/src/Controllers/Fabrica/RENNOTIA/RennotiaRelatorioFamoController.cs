using System;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// Must match the constant rota below; the route attribute does not read that constant, so a
    /// change to one leaves the other stale.
    /// </summary>
    [Route("Fabrica/RENNOTIA/RENNOTIARelatorioFamo")]
    [ApiController]
    public partial class RennotiaRelatorioFamoController : MelveLinControllerBase<RennotiaRelatorioFamoController>
    {
        #region Atributos
        private readonly GerDepartamentoModulo gerDepartamentoModulo = new GerDepartamentoModulo();
        /// <summary>
        /// Repeats the controller route as a constant; nothing in this file reads it.
        /// </summary>
        private const string rota = "Fabrica/RENNOTIA/RENNOTIARelatorioFamo";


        #endregion

        #region Metodos



        /// <summary>
        /// Selecionar Empresas da Revenda
        /// </summary>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionaEmpresasRevendas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerRevenda(GerRevendaModulo filtro)
        {
            try
            {

                // The values 5 and true go to the module as they stand; their meaning lives in
                // GerRevendaModulo. The filter is bound from the body as a module type and a fresh
                // module instance runs the query.
                return Ok(new GerRevendaModulo().SelRegistroGerRevenda(filtro, 5, true));
            }
            catch (Exception ex)
            {
                // Every catch in this controller turns the exception into a status code and
                // message through the shared exception manager instead of letting it reach the
                // framework handler.
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the exception manager supplies no status code the response falls back to
                // 500, so unhandled failure kinds still get an error status.
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }
        /// <summary>
        ///Selecionar Mecanico
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="400">Exceção. Passar os parâmetros obrigatórios e remover os vazios.</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionarMecanico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelOfiNomeMecanicoEmpRev(SelRegistroOfiMecanicoEmpRev pFiltro)
        {
            try
            {

                // The text "Código" and the flag true are passed unchanged to the mechanic query;
                // changing them changes how the mechanic list is selected in OfiMecanicoModulo.
                return Ok(new OfiMecanicoModulo().SelOfiNomeMecanicoEmpRev(pFiltro, "Código", true));
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }

        /// <summary>
        ///Selecionar Marcas
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="400">Exceção. Passar os parâmetros obrigatórios e remover os vazios.</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionarMarcas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ListaMarcas(GerMarcaModulo pFiltro)
        {
            try
            {

                // The two flags true and false go straight to SelRegistroMarca; swapping them
                // changes the brand query in GerMarcaModulo.
                return Ok(new GerMarcaModulo().SelRegistroMarca(pFiltro, true, false));
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }
        /// <summary>
        /// Selecionar Tipo de Serviço Externo
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="400">Exceção. Passar os parâmetros obrigatórios e remover os vazios.</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionarTipoServicoExterno")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoServicoEmpRevExterno(SelRegistroTipoServicoEmpRev pFiltro)
        {
            try
            {
                // Each endpoint builds its own service-type module per call, so no state carries
                // between calls.
                OfiTipoServicoModulo ofiTipoTempoModulo = new OfiTipoServicoModulo();
                // The external, warranty, stopped-warranty, unproductive, internal, presence and
                // open-order endpoints all make this same call with the client filter unchanged.
                // Which kind of service type comes back depends only on what the caller puts in
                // the filter, not on the route used.
                return Ok(ofiTipoTempoModulo.SelRegistroTipoServicoEmpRev(pFiltro));
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }

        /// <summary>
        /// Selecionar Tipo Serviço Garantia
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="400">Exceção. Passar os parâmetros obrigatórios e remover os vazios.</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionarTipoServicoGarantia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoServicoEmpRevGarantia(SelRegistroTipoServicoEmpRev pFiltro)
        {
            try
            {
                OfiTipoServicoModulo ofiTipoTempoModulo = new OfiTipoServicoModulo();
                // Same call as the external endpoint; the route name does not narrow the result.
                return Ok(ofiTipoTempoModulo.SelRegistroTipoServicoEmpRev(pFiltro));
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }

        /// <summary>
        /// Selecionar Tempo Garantia Parado
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="400">Exceção. Passar os parâmetros obrigatórios e remover os vazios.</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionarTipoServicoGarantiaParado")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoServicoEmpRevParado(SelRegistroTipoServicoEmpRev pFiltro)
        {
            try
            {
                OfiTipoServicoModulo ofiTipoTempoModulo = new OfiTipoServicoModulo();
                // Same call as the other service-type endpoints; the filter alone decides the
                // rows.
                return Ok(ofiTipoTempoModulo.SelRegistroTipoServicoEmpRev(pFiltro));
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }

        /// <summary>
        /// Selecionar Tempo Improdutivo
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="400">Exceção. Passar os parâmetros obrigatórios e remover os vazios.</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionarTipoServicoImprodutivo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoServicoEmpRevImprodutivo(SelRegistroTipoServicoEmpRev pFiltro)
        {
            try
            {
                OfiTipoServicoModulo ofiTipoTempoModulo = new OfiTipoServicoModulo();
                // Same call as the other service-type endpoints; the filter alone decides the
                // rows.
                return Ok(ofiTipoTempoModulo.SelRegistroTipoServicoEmpRev(pFiltro));
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }

        /// <summary>
        /// Selecionar Tipo de Serviço Interno
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="400">Exceção. Passar os parâmetros obrigatórios e remover os vazios.</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionarTipoServicoInterno")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoServicoEmpRevInterno(SelRegistroTipoServicoEmpRev pFiltro)
        {
            try
            {
                OfiTipoServicoModulo ofiTipoTempoModulo = new OfiTipoServicoModulo();
                // Same call as the other service-type endpoints; the filter alone decides the
                // rows.
                return Ok(ofiTipoTempoModulo.SelRegistroTipoServicoEmpRev(pFiltro));
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }

        /// <summary>
        /// Selecionar Tipo de Serviço Presença
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="400">Exceção. Passar os parâmetros obrigatórios e remover os vazios.</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionarTipoServicoPresenca")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoServicoEmpRevPresenca(SelRegistroTipoServicoEmpRev pFiltro)
        {
            try
            {
                OfiTipoServicoModulo ofiTipoTempoModulo = new OfiTipoServicoModulo();
                // Same call as the other service-type endpoints; the filter alone decides the
                // rows.
                return Ok(ofiTipoTempoModulo.SelRegistroTipoServicoEmpRev(pFiltro));
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }
        /// <summary>
        /// Selecionar Tipo de Serviço OS Aberta
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="400">Exceção. Passar os parâmetros obrigatórios e remover os vazios.</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionarTipoServicoOSAberta")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoServicoEmpRevOSAberta(SelRegistroTipoServicoEmpRev pFiltro)
        {
            try
            {
                OfiTipoServicoModulo ofiTipoTempoModulo = new OfiTipoServicoModulo();
                // Same call as the other service-type endpoints; the filter alone decides the
                // rows.
                return Ok(ofiTipoTempoModulo.SelRegistroTipoServicoEmpRev(pFiltro));
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }



        /// <summary>
        /// Selecionar Departamentos parâmetros da Revenda
        /// </summary>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="412">A consulta acima está levando muito tempo! Sugerimos que você acesse nosso Relatório Connect. Redirecionando em 5 segundos!</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [HttpGet]
        [Route("SelRegistroDepartamento/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(int Empresa, int Revenda)
        {
            try
            {
                // Returned directly rather than wrapped in Ok, relying on the implicit conversion
                // of SelRegistro to ActionResult, which still gives 200. Company and resale come
                // from the URL path as integers, so non-numeric values fail route matching before
                // this method runs.
                return gerDepartamentoModulo.SelRegistroDepartamentoOficina(Empresa, Revenda);
            }
            catch (Exception ex)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // No 500 is listed for this route, yet this path can still return 500 when the
                // exception manager gives no code.
                return StatusCode(msgRetorno.StatusCode.GetValueOrDefault(500), msgRetorno.Value);
            }
        }


        #endregion
    }
}
