/*
 * Offers CRUD endpoints for the fiscal printer records of an Empresa and Revenda, plus a lookup of
 * fiscal operation codes, all handed to module classes. For PUT and DELETE, the printer code
 * Impressora in the route identifies the record. Those actions first call VerificaBanco and return
 * 400 with a plain text if it reports false. Module exceptions are converted by Conexao's
 * singleton into a list of user messages returned with status 400, so clients see two different
 * 400 body shapes.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros/ManutencaoImpressorasFiscais")]
    [ApiController]
    public class FatImpressoraFiscalController : ControllerBase
    {
        /// <summary>
        /// Per-controller-instance module used by every action except the fiscal operation code
        /// lookup.
        /// </summary>
        private FatImpressoraFiscalModulo modulo = new FatImpressoraFiscalModulo();

        [AcceptVerbs("GET")]
        [Route("MntImpressoraFiscal/{Empresa}/{Revenda}")]
        public ActionResult<FatImpressoraFiscalModel> GetMntImpressoraFiscal(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetFatMntImpressoraFiscal(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetCodfiscalOperacao/{Empresa}/{Revenda}")]
        public ActionResult<FatCodfiscalOperacaoCombo> GetCodfiscalOperaco(int Empresa, int Revenda)
        {
            try
            {
                // Built per call rather than held as a field. The same lookup is also reached
                // through the RetornaCodigoFiscal route of the Redução Z controller.
                FatCodfiscalOperacaoModulo codfiscalOperacaoModulo = new FatCodfiscalOperacaoModulo();
                return Ok(codfiscalOperacaoModulo.GetCodfiscalOperacao(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostMntImpressoraFiscal")]
        public ActionResult PostMntImpressoraFiscal(FatImpressoraFiscalModel model)
        {
            try
            {
                // The body carries the whole record, including Empresa and Revenda. No existence
                // check comes first, so rejections arrive only as exceptions.
                modulo.PostFatMntImpressoraFiscal(model);
                return Ok("Manutenção de Impressoras Fiscais inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutMntImpressoraFiscal/{Impressora}")]
        public ActionResult PutMntImpressoraFiscal(FatImpressoraFiscalModel model, int Impressora)
        {
            // Empresa and Revenda come from the body and Impressora from the route. For example,
            // PutMntImpressoraFiscal/7 with a body for Empresa 1 and Revenda 2 checks the key
            // 1/2/7. The check runs outside the try, so its exceptions bypass the message list.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda, Impressora))
            {
                return StatusCode(400, $"Erro ao identificar o Campo Código {Impressora}");
            }

            try
            {
                modulo.PutFatMntImpressoraFiscal(model, Impressora);
                return Ok("Manutenção de Impressoras Fiscais alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteMntImpressoraFiscal/{Empresa}/{Revenda}/{Impressora}")]
        public ActionResult DeleteMntImpressoraFiscal(int Empresa, int Revenda, int Impressora)
        {
            // Every key part comes from the route here, so a DELETE needs no body.
            if (!modulo.VerificaBanco(Empresa, Revenda, Impressora))
            {
                return StatusCode(400, $"Erro ao identificar o Campo Código {Impressora}");
            }

            try
            {
                modulo.DeleteFatMntImpressoraFiscal(Empresa, Revenda, Impressora);
                return Ok("Manutenção de Impressoras Fiscais excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }
    }
}
