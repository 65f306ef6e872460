/*
 * Handles monthly accounting entries: standard-history pickers, search, insert, update and delete.
 * All of them are delegated to CtbLancamentoMensalModulo, or, for the pickers, to a static builder
 * on CTBHistoricoPadraolModulo. Update and delete first ask VerificaBanco whether company,
 * dealership and entry number identify a record, and stop with 400 if not. Insert and update
 * reject a day outside 1 to 31 before touching the module. Every action with a catch answers
 * failures with the user message list and status 400.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;
using MelveLin.Geral.Compartilhado;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    public partial class CtbLancamentoMensalController
    {
        /// <summary>
        /// The field initializer runs once per controller instance, so each request works with its
        /// own module object.
        /// </summary>
        CtbLancamentoMensalModulo modulo = new CtbLancamentoMensalModulo();

        #region SelRegistro
        [AcceptVerbs("POST")]
        [Route("SelRegistroHistoricoPadraoMultipla")]
        public SelRegistro SelRegistroHistoricoPadraoMultipla(CTBHistoricoPadraolModulo pFiltro)
        {
            SelRegistro vSelRegistro;

            // Passing true is the only difference from SelRegistroHistoricoPadraoUnica, which
            // passes false.
            vSelRegistro = CTBHistoricoPadraolModulo.SelRegistroHistoricoPadrao(pFiltro, true);
            // execute() runs before the object is returned, so the caller receives it already
            // executed. These picker routes have no catch, so any exception reaches the
            // framework's own error handling.
            vSelRegistro.execute();

            return vSelRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroHistoricoPadraoUnica")]
        public SelRegistro SelRegistroHistoricoPadraoUnica(CTBHistoricoPadraolModulo pFiltro)
        {
            SelRegistro vSelRegistro;

            vSelRegistro = CTBHistoricoPadraolModulo.SelRegistroHistoricoPadrao(pFiltro, false);
            vSelRegistro.execute();

            return vSelRegistro;
        }
        #endregion

        [AcceptVerbs("POST")]
        [Route("BuscaCtbLancamentoMensal")]
        public ActionResult BuscaCtbLancamentoMensal(BuscaLancamentoMensal model)
        {
            try
            {
                return Ok(this.modulo.GetCtbLancamentoMensal(model));
            }
            catch (Exception e)
            {
                // Any failure, whatever its type, becomes a list of user messages with status 400.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostCtbLancamentoMensal")]
        public Microsoft.AspNetCore.Mvc.ActionResult PostCtbLancamentoMensal(CtbLancamentoMensalModel model)
        {
            // Only the range is checked, not the month: 31 passes even for a shorter month, while
            // 0 or 32 return 400 with a warning naming the Dia field.
            if (model.Dia < 1 || model.Dia > 31)
            {
                return StatusCode((int)HttpStatusCode.BadRequest, Conexao.GetInstance().RetornaMensagemWarning(String.Format("Valor informado deve ser uma data válida. Campo [{0}].", "Dia")));
            }

            try
            {
                string mensagem = String.Format("{0} inserido(a) com sucesso!", "Lançamento Mensal");
                // The module returns the new entry's number, which is sent back beside the success
                // message as { mensagem, LancamentoMensal }.
                int LancamentoMensal = modulo.PostCtbLancamentoMensal(model);

                return Ok(new { mensagem, LancamentoMensal });
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutCtbLancamentoMensal")]
        public Microsoft.AspNetCore.Mvc.ActionResult PutCtbLancamentoMensal(CtbLancamentoMensalModel model)
        {
            // Existence is checked before the day, so an unknown record answers 400 with a plain
            // string even when Dia is also out of range.
            if (!this.modulo.VerificaBanco(model.Empresa, model.Revenda, model.LancamentoMensal))
            {
                return StatusCode((int)HttpStatusCode.BadRequest, "Erro ao identificar a informação");
            }
            if (model.Dia < 1 || model.Dia > 31)
            {
                return StatusCode((int)HttpStatusCode.BadRequest, Conexao.GetInstance().RetornaMensagemWarning(String.Format("Valor informado deve ser uma data válida. Campo [{0}].", "Dia")));
            }
            try
            {
                string mensagem = String.Format("{0} alterado com sucesso!", "Lançamento Mensal");        
                // The update result is nullable and is sent back exactly as returned, null
                // included.
                int? LancamentoMensal = modulo.PutCtbLancamentoMensal(model);

                return Ok(new { mensagem, LancamentoMensal });
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteCtbLancamentoMensal/{Empresa}/{Revenda}/{LancamentoMensal}")]
        public Microsoft.AspNetCore.Mvc.ActionResult DeleteCtbLancamentoMensal(int Empresa, int Revenda, int LancamentoMensal)
        {
            // Without a matching record, the delete is never attempted and the module is not
            // called.
            if (!this.modulo.VerificaBanco(Empresa, Revenda, LancamentoMensal))
            {
                return StatusCode((int)HttpStatusCode.BadRequest, "Erro ao identificar a informação");
            }
            try
            {
                modulo.DeleteCtbLancamentoMensal(Empresa, Revenda, LancamentoMensal);

                return Ok(String.Format("{0} excluído(s) com sucesso!", "Lançamento Mensal"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }
    }
}
