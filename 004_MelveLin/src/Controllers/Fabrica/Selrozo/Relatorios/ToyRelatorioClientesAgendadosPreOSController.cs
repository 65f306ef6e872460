/*
 * Serves the scheduled-customers pre-OS report: default parameters, two lookup lists (users and
 * dealerships), and the report itself in three forms. Those forms are a base64 file object, an
 * Excel sheet object and a raw PDF download. Report work goes through one
 * ToyRelatorioClientesAgendadosPreOSModulo field, while the dealership list uses a
 * GerRevendaModulo built inside its own action. The three report actions all take the same
 * ToyRelatorioClientesAgendadosPreOSFiltros body. Failures in every action come back as 400
 * through BadRequest, with the body from Conexao.GetInstance().RetornaMensagemUsuario.
 */
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyRelatorioClientesAgendadosPreOSModel;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// Controller responsável pelas ações do relatório Relatório de Clientes Agendados – Pré OS
    /// </summary>
    [ApiController]
    [Route("Fabrica/Selrozo/Relatorios/ToyRelatorioClientesAgendadosPreOS")]
    public class ToyRelatorioClientesAgendadosPreOSController : ControllerBase
    {
        /// <summary>
        /// Read-only module used by every action except the dealership list; each controller
        /// instance gets its own.
        /// </summary>
        readonly ToyRelatorioClientesAgendadosPreOSModulo RelatorioClientesAgendadosPreOSModulo = new ToyRelatorioClientesAgendadosPreOSModulo();

        /// <summary>
        /// Método responsável por retornar os parametros default do relatório
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterParametrosRelatorioClientesAgendadosPreOS")]
        [ProducesResponseType(200, Type = typeof(ToyRelatorioClientesAgendadosPreOsParametrosDefault))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyRelatorioClientesAgendadosPreOsParametrosDefault> ObterParametros()
        {
            try
            {
                // The defaults are computed by the module with no request input and returned as
                // they are.
                ToyRelatorioClientesAgendadosPreOsParametrosDefault retorno = RelatorioClientesAgendadosPreOSModulo.ObterParametrosDefault();

                return Ok(retorno);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Retonar lista de usuario associado a um perfil
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaUsuarios")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaUsuarios()
        {
            try
            {
                // The true argument goes unchanged to the module's active-user selection, and the
                // module's SelRegistro result is the response body.
                return Ok(RelatorioClientesAgendadosPreOSModulo.SelecionaUsuariosAtivos(true));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Método responsável por obter registros da tabela Ger_Revenda
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda()
        {
            try
            {
                // Built per call rather than held as a field, so this action depends only on
                // GerRevendaModulo and not on the report module.
                GerRevendaModulo revendaModulo = new GerRevendaModulo();

                // Returns the SelRegistro produced by SelRegistroGerRevenda for the fixed
                // arguments shown; nothing from the request narrows it.
                return Ok(revendaModulo.SelRegistroGerRevenda("", false));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Método responsável por retornar o arquivo base64 de acordo com os filtros
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterRelatorioClientesAgendadosPreOSBase64")]
        [ProducesResponseType(200, Type = typeof(ToyRelatorioClientesAgendadosPreOSArquivo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyRelatorioClientesAgendadosPreOSArquivo> ObterRelatorioClientesAgendadosPreOSBase64(ToyRelatorioClientesAgendadosPreOSFiltros filtros)
        {
            try
            {
                // The filters arrive in the POST body, and the module's file object is returned as
                // JSON without the null check that the PDF action makes.
                ToyRelatorioClientesAgendadosPreOSArquivo arquivo = RelatorioClientesAgendadosPreOSModulo.GeraRelatorioClienteAgendadosPreOSBase64(filtros);

                return Ok(arquivo);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Método responsável por retornar a planilha excel de acordo com os filtros
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterRelatorioClientesAgendadosPreOSPlanilha")]
        [ProducesResponseType(200, Type = typeof(RetornaPlanilhaExcel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaPlanilhaExcel> ObterRelatorioClientesAgendadosPreOSPlanilha(ToyRelatorioClientesAgendadosPreOSFiltros filtros)
        {
            try
            {
                // Uses the same filters as the base64 action, but the module builds a
                // RetornaPlanilhaExcel object, which is serialized as JSON rather than streamed as
                // a file.
                RetornaPlanilhaExcel planilha = RelatorioClientesAgendadosPreOSModulo.GeraRelatorioClienteAgendadosPreOSPlanilha(filtros);

                return Ok(planilha);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Método responsável por retornar o pdf de acordo com os filtros
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterRelatorioClientesAgendadosPreOSPdf")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterRelatorioClientesAgendadosPreOSPdf(ToyRelatorioClientesAgendadosPreOSFiltros filtros)
        {
            try
            {
                // Raw PDF bytes; null is the module's signal that no rows matched the filters.
                byte[] arquivo = RelatorioClientesAgendadosPreOSModulo.GeraRelatorioClienteAgendadosPreOSPdf(filtros);

                // No data is reported as a 400 warning built by RetornaMensagemWarning instead of
                // an empty 200, so clients must read this 400 as "nothing found" rather than as a
                // malformed request.
                if (arquivo == null)
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não gerou o relatório, nenhum dado encontrado."));

                // Streams the bytes with a PDF content type and a fixed download name, so every
                // download carries the same file name whatever the filters.
                return File(arquivo, "application/pdf", "RELCLIENTESAGENDADOSPREOS.pdf");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }
    }
}
