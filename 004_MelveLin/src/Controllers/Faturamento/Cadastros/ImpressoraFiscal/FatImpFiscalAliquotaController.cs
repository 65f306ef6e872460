/*
 * Exposes HTTP endpoints to read, insert, alter and delete fiscal printer rate records, scoped by
 * empresa and revenda, plus combo lookups for printers, tax codes, fiscal operation codes and
 * vinculação options. Each action hands its work to one of the module objects held in fields and
 * returns the result with status 200. Any exception is turned into a list of user messages by
 * Conexao.GetInstance().RetornaMensagemUsuario and sent back with status 400. Put and Delete first
 * call VerificaBanco with the full key and answer 400 when it returns false, so the module change
 * never runs for a key it does not confirm.
 */
using System;
using System.Collections.Generic;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Cadastros.ImpressoraFiscal
{
    [Route("Faturamento/Cadastros/ImpressoraFiscal/FatImpFiscalAliquota")]
    [ApiController]
    public class FatImpFiscalAliquotaController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a new controller for each request by default, so each request gets
        /// fresh module instances.
        /// </summary>
        private FatImpFiscalAliquotaModulo modulo = new FatImpFiscalAliquotaModulo();
        private FatImpressoraFiscalModulo moduloImpFiscal = new FatImpressoraFiscalModulo();
        private FatCodfiscalOperacaoModulo moduloCodFIscal = new FatCodfiscalOperacaoModulo();
        /// <summary>
        /// This module comes from the Geral namespace, and its combo is keyed by empresa alone.
        /// </summary>
        private MelveLin.Geral.Modulos.GerCodigoTributacaoModulo moduloCodTributacao = new MelveLin.Geral.Modulos.GerCodigoTributacaoModulo();

        [HttpGet]
        [Route("FatImpFiscalAliquota/{empresa}/{revenda}")]
        public ActionResult<DTO.Models.Faturamento.FatImpFiscalAliquotaModel> GetFatImpFiscalAliquota(int empresa, int revenda)
        {

            try
            {
                // The module's result is wrapped in Ok unchanged.
                return Ok(modulo.GetFatImpFiscalAliquota(empresa, revenda));

            }
            catch (Exception e)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                // Every exception maps to 400 whatever its cause, with a list of strings as the
                // body.
                return StatusCode(400, erros);
            }
        }

        #region Combos

        [HttpGet]
        [Route("GetComboImpressoraFiscal/{empresa}/{revenda}")]
        public ActionResult<DTO.Models.Faturamento.FatMntImpressoraFiscalCombo> GetComboImpressoraFiscal(int empresa, int revenda)
        {
            try
            {
                return Ok(moduloImpFiscal.GetFatImpressoraFiscalCombos(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        [HttpGet]
        [Route("GetComboCodigoTributacao/{empresa}")]
        public ActionResult<DTO.Models.Geral.ComboGerCodigoTributacao> GetComboCodigoTributacao(int empresa)
        {
            try
            {
                return Ok(moduloCodTributacao.GetComboGerCodigoTributacao(empresa));
            }
            catch (Exception e)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        [HttpGet]
        [Route("GetComboCodFiscalOperacao/{empresa}/{revenda}")]
        public ActionResult<DTO.Models.Faturamento.FatCodfiscalOperacaoCombo> GetComboCodFiscalOperacao(int empresa, int revenda)
        {
            try
            {
                return Ok(moduloCodFIscal.GetCodfiscalOperacao(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }



        /// <summary>
        /// This is the only action that takes no empresa or revenda, and it returns an untyped
        /// ActionResult.
        /// </summary>
        [HttpGet]
        [Route("GetComboVinculacao")]
        public ActionResult GetComboVinculacao()
        {
            try
            {
                return Ok(modulo.GetComboVinculacao());
            }
            catch (Exception e)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        #endregion Combos

        #region Post

        [HttpPost]
        [Route("InserirFatImpFiscalAliquota")]
        public ActionResult PostFatImpFiscalAliquota(DTO.Models.Faturamento.FatImpFiscalAliquotaModel model)
        {
            // The label is used only to build the success message.
            string nomeCampo = "Alíquota da Impressora Fiscal";

            try
            {
                // With ApiController, the complex model parameter is bound from the request body.
                modulo.PostFatImpFiscalAliquota(model);
                return Ok($"{nomeCampo} inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        #endregion Post

        #region PUT/ DEL

        /// <summary>
        /// The route segments identify the existing row, while the body carries the new values.
        /// posicaoImpressora is a string, unlike the other key parts.
        /// </summary>
        [HttpPut]
        [Route("AlterarFatImpFiscalAliquota/{impressora}/{posicaoImpressora}/{codigoTributacao}")]
        public ActionResult PutFatImpFiscalAliquota(DTO.Models.Faturamento.FatImpFiscalAliquotaModel model, int impressora, string posicaoImpressora, int codigoTributacao)
            
        {
            string nomeCampo = "Alíquota da Impressora Fiscal";

            // The key checked combines empresa and revenda from the body with impressora,
            // posicaoImpressora and codigoTributacao from the route. A false result ends the
            // request before any change is made.
            if (modulo.VerificaBanco(model.Empresa, model.Revenda, impressora, posicaoImpressora, codigoTributacao) == false)
            {
                // Unlike the catch path, this 400 body is a single string, not a list.
                return StatusCode(400, $"Erro ao identificar o campo Impressora Fiscal {impressora}, ou Posição (ECF) {posicaoImpressora} ou Código Tributação {codigoTributacao}");
            }

            try
            {
                // The module receives the new model together with the old key taken from the
                // route.
                modulo.PutFatImpFiscalAliquota(model, model.Empresa, model.Revenda, impressora, posicaoImpressora, codigoTributacao);
                return Ok($"{nomeCampo} alterado com sucesso!");
            }
            catch (Exception e)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }


        [HttpDelete]
        [Route("DeleteFatImpFiscalAliquota/{empresa}/{revenda}/{impressora}/{posicaoImpressora}/{codigoTributacao}")]
        public ActionResult DeleteFatImpFiscalAliquota(int empresa, int revenda, int impressora, string posicaoImpressora, int codigoTributacao)
        {
            string nomeCampo = "Alíquota da Impressora Fiscal";

            // All five key parts here come from the route, so the same key is both checked and
            // deleted.
            if (modulo.VerificaBanco(empresa, revenda, impressora, posicaoImpressora, codigoTributacao) == false)
            {
                return StatusCode(400, $"Erro ao identificar o campo Impressora Fiscal {impressora}, ou Posição (ECF) {posicaoImpressora} ou Código Tributação {codigoTributacao}");
            }

            try
            {
                modulo.DeleteFatImpFiscalAliquota(empresa, revenda, impressora, posicaoImpressora, codigoTributacao);
                return Ok($"{nomeCampo} excluído(s) com sucesso!");
            }
            catch (Exception e)
            {
                List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        #endregion PUT / DEL

    }
}
