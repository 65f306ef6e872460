/*
 * Handles PrazoIntencaoCompra records keyed by Empresa, Revenda and a string code under
 * CRMPlus/Cadastro/PrazoIntencaoCompra, delegating to one CacPrazoIntencaoCompraModulo field.
 * Alter and delete look the key up with VerificaBanco first and return 404 when it is absent.
 * Module exceptions on writes go through the Conexao user message as 400, while the read returns
 * the raw exception message as 400.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.CRM.Cadastros
{
    // Cadastros
    [Route("CRMPlus/Cadastro/PrazoIntencaoCompra")]
    [ApiController]
    public class CacPrazoIntencaoCompraController : ControllerBase
    {
        private CacPrazoIntencaoCompraModulo Prazo = new CacPrazoIntencaoCompraModulo();


        [AcceptVerbs("GET")]
        [Route("ObterPrazoIntencaoCompra/{Empresa}/{Revenda}")]

        public ActionResult<CacPrazoIntencaoCompraModel> Get(int Empresa, int Revenda)
        {
            try
            {
                // Results are selected by the route's Empresa and Revenda, and the array is
                // returned whole with 200.
                CacPrazoIntencaoCompraModel[] listPrazo = Prazo.GetPrazoIntencaoCompra(Empresa, Revenda);
                return Ok(listPrazo);
            }
            catch (Exception ex)
            {
                // This returns the raw exception message, not the Conexao user message used by the
                // writes.
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("IncluirPrazoIntencaoCompra")]

        public ActionResult Post(CacPrazoIntencaoCompraModel prazo)
        {

            try
            {

                // No existence check precedes the insert; a rejected record surfaces only as an
                // exception from the module, answered with 400.
                Prazo.PostPrazoIntencaoCompra(prazo);
                return Ok("Prazo de Compra inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, retorno);
            }
        }


        [AcceptVerbs("PUT")]
        [Route("AlterarPrazoIntencaoCompra/{PrazoIntencaoCompraAntigo}")]
        public ActionResult Put(CacPrazoIntencaoCompraModel prazo,string PrazoIntencaoCompraAntigo)
        {
            // The key mixes body and route: Empresa and Revenda come from the model and the old
            // code from the route, e.g. body Empresa 1, Revenda 2 with
            // /AlterarPrazoIntencaoCompra/A1 checks (1, 2, "A1"). The code stays a string, so it
            // is not converted to a number.
            if (Prazo.VerificaBanco(prazo.Empresa, prazo.Revenda, PrazoIntencaoCompraAntigo))
            {

                try
                {
                    // The route's old code is passed separately from the model that carries the
                    // values to store.
                    Prazo.PutPPrazoIntencaoCompra(prazo,PrazoIntencaoCompraAntigo);
                    return Ok("Prazo de Compra alterado com sucesso!");
                }
                catch (Exception ex)
                {
                    var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                    return StatusCode(400, retorno);
                }
            }
            else
            {
                // Only the code appears in the 404 text; Empresa and Revenda are left out.
                return StatusCode(404, "Não foi encontrado o código " + PrazoIntencaoCompraAntigo + " para alterá-lo.");
            }
        }


        [AcceptVerbs("DELETE")]
        [Route("DeletarPrazoIntencaoCompra/{Empresa}/{Revenda}/{PrazoIntencaoCompra}")]
        public ActionResult Delete(int Empresa, int Revenda, string PrazoIntencaoCompra)
        {

            // All three key parts come from the route here, so the check and the delete use the
            // same key.
            if (Prazo.VerificaBanco(Empresa,Revenda,PrazoIntencaoCompra))
            {
                try
                {
                    Prazo.DeletePrazoIntencaoCompra(Empresa,Revenda,PrazoIntencaoCompra);
                    return Ok("Prazo de Compra excluído(s) com sucesso!");
                }
                catch (Exception ex)
                {
                    var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                    return StatusCode(400, retorno);
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + PrazoIntencaoCompra + " para excluí-lo.");
            }
        }
    }
}
