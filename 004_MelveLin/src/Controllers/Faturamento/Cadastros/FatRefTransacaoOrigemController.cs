/*
 * Exposes HTTP endpoints for reading and maintaining transaction-origin reference records, keyed
 * by company (Empresa) and dealer (Revenda). Two POST lookups build and run SelRegistro selections
 * for transaction types and origins. The CRUD actions hand their work to one
 * FatRefTransacaoOrigemModulo held by the controller. They turn any exception into a 400 response
 * whose body is the message list from Conexao.RetornaMensagemUsuario. Update and delete first ask
 * VerificaBanco whether the keyed record can be identified, and stop with a 400 when it returns
 * false.
 */
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Web;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using MelveLin.Financeiro.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Modulos.Faturamento;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
#pragma warning disable CA1822 // Mark members as static

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    /// Controller para Faturamento de Referência de Origem de Transações.
    /// </summary>
    [Route("Faturamento/Cadastros/RefTransacaoOrigem")]
    [ApiController]
    public class FatRefTransacaoOrigemController : ControllerBase
    
    {
        /// <summary>
        /// Created along with the controller instance and used by all four CRUD actions; the two
        /// lookup actions build their own objects instead.
        /// </summary>
        private FatRefTransacaoOrigemModulo modulo = new FatRefTransacaoOrigemModulo();



        [AcceptVerbs("POST")]
        [Route("PostSelecionarTipoTransacao")]

        public SelRegistro PostSelecionarTipoTransacao(FatTipoTransacao filtro)
        {
            // The body-bound filter goes to the static factory with the fixed arguments 9 and
            // true, while FatTipoTransacaoController passes 6 and false to the same factory. There
            // is no try/catch, so an exception from building or executing the selection is not
            // turned into the 400 message list.
            SelRegistro selecao = FatTipoTransacao.SelRegistroFatTipoTransacao(filtro, 9, true);
            selecao.execute();
            return selecao;
        }



        [AcceptVerbs("POST")]
        [Route("PostSelecionarOrigem")]
        public SelRegistro PostSelecionarOrigem(FinOrigemModulo pFiltro)
        {
            // Only Empresa, Revenda and Selecionados are read from the body-bound FinOrigemModulo.
            // A fresh FinOrigemModulo builds the selection, which is executed before it is
            // returned, again without a catch.
            SelRegistro selecao = new FinOrigemModulo().SelecionarFinOrigem(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Selecionados);
            selecao.execute();
            return selecao;
        }



        /// <summary>
        /// Obtém a Referência de Origem de Transações.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("GetRefTransacaoOrigem/{Empresa}/{Revenda}")]
        public ActionResult GetRefTransacaoOrigem(int Empresa, int Revenda)
        {
            try
            {
                // Both keys come from the route as ints, so a non-numeric segment fails model
                // binding and [ApiController] answers 400 before this body runs.
                return Ok(modulo.GetFatRefTransacaoOrigem(Empresa,Revenda));
            }
            catch (Exception e)
            {
                // The exception becomes user-facing messages, with string.Empty as the second
                // argument, and the list is sent with status 400 rather than 500.
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }


        /// <summary>
        /// Inserir Referência de Origem de Transações.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("PostRefTransacaoOrigem")]
        public ActionResult PostRefTransacaoOrigem(FatRefTransacaoOrigemModel model)
        {
            try
            {
                modulo.PostFatRefTransacaoOrigem(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Referência Transações"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }


        /// <summary>
        /// Alterar Referência de Origem de Transações.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("PUT")]
        [Route("PutRefTransacaoOrigem/{TipoOrigemTransacao}/{Origem}")]
        public ActionResult PutRefTransacaoOrigem(FatRefTransacaoOrigemModel model, string TipoOrigemTransacao, int Origem)
        {
            // The check mixes Empresa and Revenda from the body with TipoOrigemTransacao and
            // Origem from the route. It runs outside the try, so an exception thrown here is not
            // mapped to the 400 message list.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda,TipoOrigemTransacao, Origem))
            {
                return StatusCode(400, "Erro ao identificar o campo");
            }

            try
            {
                modulo.PutFatRefTransacaoOrigem(model, TipoOrigemTransacao, Origem);
                return Ok(string.Format("{0} alterado com sucesso!", "Referência Transações"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }


        /// <summary>
        /// Deletar Referência de Origem de Transações.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("DELETE")]
        [Route("DeleteRefTransacaoOrigem/{Empresa}/{Revenda}/{TipoTransacaoOrigem}/{Origem}")]
        public ActionResult DeleteRefTransacaoOrigem(int Empresa, int Revenda, string TipoTransacaoOrigem, int Origem)
        {
            // Same guard as the update, but all four keys come from the route, so
            // DeleteFatRefTransacaoOrigem is never reached for a record the check cannot identify.
            if (!modulo.VerificaBanco(Empresa, Revenda, TipoTransacaoOrigem, Origem))
            {
                return StatusCode(400, "Erro ao identificar o campo");
            }

            try
            {
                modulo.DeleteFatRefTransacaoOrigem(Empresa, Revenda, TipoTransacaoOrigem, Origem);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Referência Transações"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }


        
    }
}
