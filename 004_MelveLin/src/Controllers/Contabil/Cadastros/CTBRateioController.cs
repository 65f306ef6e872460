/*
 * Exposes endpoints for a rateio header and its detail lines under one route prefix, with
 * CTBRateioModulo serving headers and CTBItensRateioModulo serving details. Detail inserts and
 * updates are gated by VerificaPercentual, and its returned string must equal "Ok" exactly. Any
 * other text goes through RetornaMensagemWarning and comes back as a 400. Header update and delete
 * are gated by VerificaBanco on the route key, and deleting a header removes its detail lines
 * first and the header second. Two POST endpoints build SelRegistro lookups from a posted filter,
 * run them and return the object itself as the response body.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Contabilidade.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using System.Net.Http;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    [Route("Contabilidade/Cadastros/Rateios")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public class CTBRateioController : ControllerBase
    {
        /// <summary>
        /// Headers and detail lines have separate modules; DeleteRateio is the only action that
        /// uses both.
        /// </summary>
        CTBRateioModulo modulo = new CTBRateioModulo();
        CTBItensRateioModulo itensModulo = new CTBItensRateioModulo();

        [Microsoft.AspNetCore.Mvc.HttpGet]
        [Route("SubTela/{empresa}/{revenda}/{rateio}")]
        public ActionResult<CTBRateioSubTelaModel> GetRateioSubTabela(int empresa, int revenda, int rateio)
        {
            try
            {
                // The key comes from the URL: SubTela/1/3/10 asks for empresa 1, revenda 3, rateio
                // 10.
                return Ok(modulo.GetRateioSubTabela(empresa, revenda, rateio));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        [Route("SelecionarRevendaItensRateio")]
        public SelRegistro SelecionarRevendaItensRateio(SelRegistroCTBItensRateioModulo itensRateio)
        {
            SelRegistro vSelRegistro;

            // The static factory builds the lookup from the posted filter. execute is called
            // before returning, so the object serialized into the response is the one after the
            // query ran. There is no try block, so an exception reaches the framework's error
            // handling instead of the message list.
            vSelRegistro = SelRegistroCTBItensRateioModulo.SelRegistroItensRateioRevenda(itensRateio);

            vSelRegistro.execute();

            return vSelRegistro;
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        [Route("SelecionarCentroCustoIntesRateio")]
        public SelRegistro SelecionarCentroCustoItensRateio(SelRegistroCTBItensRateioModulo itensRateio)
        {
            SelRegistro vSelRegistro;

            // This follows the same build, execute and return sequence as above, using the centro
            // de custo factory.
            vSelRegistro = SelRegistroCTBItensRateioModulo.SelRegistroItensRateioCentroCusto(itensRateio);

            vSelRegistro.execute();

            return vSelRegistro;
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        [Route("InserirItensRateioDetalhe")]
        public Microsoft.AspNetCore.Mvc.ActionResult PostItensRateioDetalhe([FromBody] List<CTBRateioSubTelaModel> listaRateioDetalhe)
        {
            string percentualOk;

            // VerificaPercentual sees the whole list before anything is inserted, so a list that
            // fails the check writes no line.
            percentualOk = itensModulo.VerificaPercentual(listaRateioDetalhe);

            // The == comparison on strings is ordinal and case-sensitive, so a result such as "OK"
            // is treated as a failure.
            if (percentualOk == "Ok")
            {
                try
                {
                    itensModulo.InsertItensRateio(listaRateioDetalhe);

                    return Ok(String.Format("{0} inserido(a) com sucesso!", "Rateio Detalhe"));
                }
                catch (Exception e)
                {
                    List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                    return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
                }
            }
            else
            {
                // The non-"Ok" text is itself the warning, so whatever VerificaPercentual returned
                // is what the client reads.
                return StatusCode((int)HttpStatusCode.BadRequest, Conexao.GetInstance().RetornaMensagemWarning(percentualOk));
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpPut]
        [Route("AlterarItensRateio")]
        public Microsoft.AspNetCore.Mvc.ActionResult UpdateItensRateio([FromBody] List<CTBRateioSubTelaModel> listaRateioDetalhe)
        {
            string percentualOk;

            // An empty list is rejected here before VerificaPercentual is called. The insert
            // action has no such guard and passes an empty list straight to VerificaPercentual.
            if (listaRateioDetalhe.Count != 0) 
            {
                percentualOk = itensModulo.VerificaPercentual(listaRateioDetalhe);
                
                if (percentualOk == "Ok")
                {
                    try
                    {
                        itensModulo.UpdateItensRateio(listaRateioDetalhe);

                        return Ok(String.Format("{0} alterado com sucesso!", "Rateio Detalhe"));
                    }
                    catch (Exception e)
                    {
                        List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                        return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
                    }
                }
                else
                {
                    return StatusCode((int)HttpStatusCode.BadRequest, Conexao.GetInstance().RetornaMensagemWarning(percentualOk));
                }
            }
            else 
            {
                // The warning goes out as a 400 with a fixed text, since no line was sent to
                // check.
                return StatusCode((int)HttpStatusCode.BadRequest, Conexao.GetInstance().RetornaMensagemWarning("Nenhum dado encontrado para alterar."));
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpDelete]
        [Route("ExcluirItensRateio/{empresa}/{revenda}/{rateio}")]
        public Microsoft.AspNetCore.Mvc.ActionResult DeleteItensRateio(int empresa, int revenda, int rateio)
        {
            try
            {
                // Detail lines are deleted by the header key with no VerificaBanco check, unlike
                // DeleteRateio.
                itensModulo.DeleteItensRateio(empresa, revenda, rateio);

                return Ok(String.Format("{0} excluído(s) com sucesso!", "Rateio Detalhe"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }


        [Microsoft.AspNetCore.Mvc.HttpGet]
        [Route("{empresa}/{revenda}")]
        public ActionResult<CTBRateioModel> GetRateio(int empresa, int revenda)
        {
            try
            {
                // Only empresa and revenda are passed here; the rateio number appears only in the
                // SubTela route.
                return Ok(modulo.GetRateioPrincipal(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        [Route("InserirRateio")]
        public Microsoft.AspNetCore.Mvc.ActionResult PostRateio(CTBRateioModel model)
        {
            try
            {
                modulo.PostRateioPrincipal(model);

                return Ok(String.Format("{0} inserido(a) com sucesso!", "Rateio"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpPut]
        [Route("AlterarRateio/{empresa}/{revenda}/{rateioUpdate}")]
        public Microsoft.AspNetCore.Mvc.ActionResult PutRateio(CTBRateioModel model, int empresa, int revenda, int rateioUpdate)
        {
            // The check uses the route key (empresa, revenda, rateioUpdate), not the fields of the
            // body model. A false result returns a 400 string naming the three values, e.g.
            // Empresa 1, Revenda 3 and Rateio 10.
            if (!modulo.VerificaBanco(empresa, revenda, rateioUpdate)) 
            {
                return StatusCode((int)HttpStatusCode.BadRequest, $"Os valores Empresa {empresa}, Revenda {revenda} e Rateio {rateioUpdate} " +
                                                                  $"não forma encontrados para alterá-los.");
            }

            try
            {
                // Both the body model and the route key are passed to the module as separate
                // arguments.
                modulo.PutRateioPrincipal(model, empresa, revenda, rateioUpdate);

                return Ok(String.Format("{0} alterado com sucesso!", "Rateio"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpDelete]
        [Route("ExcluirRateio/{empresa}/{revenda}/{rateio}")]
        public Microsoft.AspNetCore.Mvc.ActionResult DeleteRateio(int empresa, int revenda, int rateio)
        {
            // This uses the same existence check as the update, with the rateio taken from the
            // delete route.
            if (!modulo.VerificaBanco(empresa, revenda, rateio))
            {
                return StatusCode((int)HttpStatusCode.BadRequest, $"Os valores Empresa {empresa}, Revenda {revenda} e Rateio {rateio} " +
                                                                  $"não forma encontrados para excluí-los.");
            }

            try
            {

                // Detail lines are deleted before the header. If DeleteItensRateio throws,
                // DeleteRateioPrincipal is never called, the header remains, and the catch returns
                // the message list.
                itensModulo.DeleteItensRateio(empresa, revenda, rateio);
                modulo.DeleteRateioPrincipal(empresa, revenda, rateio);

                return Ok(String.Format("{0} excluído(s) com sucesso!", "Rateio"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }
    }
}
