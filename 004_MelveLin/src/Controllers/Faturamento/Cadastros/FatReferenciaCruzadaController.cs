/*
 * Serves maintenance of the "Referência Cruzada de Alíquotas" records, keyed by Empresa, Revenda,
 * Impressora and PosicaoImpressora. It offers a read for an Empresa/Revenda, a printer combo from
 * FatImpressoraFiscalModulo, and insert, update and delete through FatReferenciaCruzadaModulo.
 * Update and delete first confirm the key with VerificaBanco and reject with a 400 naming the
 * position when that check returns false. Any other exception becomes a 400 carrying the message
 * list from Conexao.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros/ReferenciaCruzada")]
    [ApiController]
    public class FatReferenciaCruzadaController : ControllerBase
    {
        FatReferenciaCruzadaModulo modulo = new FatReferenciaCruzadaModulo();
        FatImpressoraFiscalModulo moduloFiscal = new FatImpressoraFiscalModulo();

        [HttpGet]
        [Route("MntReferenciaCruzada/{Empresa}/{Revenda}")]

        public ActionResult<FatReferenciaCruzadaModel> GetMntReferenciaCruzada(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetFatMntReferenciaCruzada(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }
        [HttpGet]
        [Route("GetSelecionarImpressora/{Empresa}/{Revenda}")]

        public ActionResult<FatMntImpressoraFiscalCombo> GetSelecionarImpressora(int Empresa, int Revenda)
        {
            try
            {
                // Fills the printer selection for the same Empresa and Revenda the maintenance
                // screen works on.
                return Ok(moduloFiscal.GetFatImpressoraFiscalCombos(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        #region CRUD
        [HttpPost]
        [Route("PostMntReferenciaCruzada")]
        public ActionResult PostMntReferenciaCruzada(FatReferenciaCruzadaModel model)
        {
            string entidade = "Manutenção de Referência Cruzada de Alíquotas";

            try
            {
                // The whole key and contents come from the body model, so no route values are
                // needed for insert.
                modulo.PostFatMntReferenciaCruzada(model);
                return Ok($"{entidade} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpPut]
        [Route("PutMntReferenciaCruzada/{Impressora}/{PosicaoImpressora}")]
        public ActionResult PutMntReferenciaCruzada(FatReferenciaCruzadaModel model, int Impressora, string PosicaoImpressora)
        {
            string entidade = "Manutenção de Referência Cruzada de Alíquotas";
            // Empresa and Revenda come from the body model, while Impressora and PosicaoImpressora
            // come from the route, so the body must carry the first two. The check runs outside
            // the try, so an exception it throws is not converted into the message list.
            bool banco = modulo.VerificaBanco(model.Empresa, model.Revenda, Impressora, PosicaoImpressora);
            if (!banco)
            {
                // The route value is appended to the text; for position "A", for example, the body
                // reads "...Posição Impressora A".
                return StatusCode(400, "Erro ao identificar o campo Posição Impressora " + PosicaoImpressora);
            }
            try
            {
                // The module receives the route printer and position beside the model, which
                // carries the values to write.
                modulo.PutFatMntReferenciaCruzada(model, Impressora, PosicaoImpressora);
                return Ok($"{entidade} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpDelete]
        [Route("DeleteMntReferenciaCruzada/{Empresa}/{Revenda}/{Impressora}/{PosicaoImpressora}")]
        public ActionResult DeleteMntReferenciaCruzada(int Empresa, int Revenda, int Impressora, string PosicaoImpressora)
        {
            string entidade = "Manutenção de Referência Cruzada de Alíquotas";
            // Unlike the update, all four key values come from the route.
            bool banco = modulo.VerificaBanco(Empresa, Revenda, Impressora, PosicaoImpressora);
            if (!banco)
            {
                return StatusCode(400, "Erro ao identificar o campo Posição Impressora " + PosicaoImpressora);
            }
            try
            {
                modulo.DeleteFatMntReferenciaCruzada(Empresa, Revenda, Impressora, PosicaoImpressora);
                return Ok($"{entidade} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }
        #endregion

    }
}
