/*
 * Exposes HTTP endpoints that maintain a commercialization policy record and two kinds of child
 * rows tied to it: day conditions and origins. It also offers two lookup selections, one for
 * payment conditions and one for origins. Each action hands its route values or bound body to one
 * of three module objects held in fields, and those modules do the data work. Most actions wrap
 * the module call in a try/catch that turns any exception into a 400 response whose body is the
 * message list from Conexao.GetInstance().RetornaMensagemUsuario. The policy and condition updates
 * and deletes first ask the matching module's VerificaBanco whether the key exists, and answer 400
 * with a short text when it does not.
 */
using MelveLin.Financeiro.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using MelveLin.Utils;
using System.Collections.Generic;
using MelveLin.Parcerias;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Financeiro/Cadastros/MntPoliticaComercializacao")]
    [ApiController]
    public class FinMntPoliticaComercializacaoController : ControllerBase
    {
        /// <summary>
        /// These field initialisers run once per controller instance. Under ASP.NET Core's default
        /// activation a controller is created for each request, so these modules are not shared
        /// between requests.
        /// </summary>
        FinPoliticaComercializacaoModulo modulo = new FinPoliticaComercializacaoModulo();
        FinPoliticaDiasModulo moduloPoliticaDias = new FinPoliticaDiasModulo();
        FinPoliticaOrigemModulo moduloPoliticaOrigem = new FinPoliticaOrigemModulo();

        [HttpPost]
        [Route("SelRegistroCondicoes")]
        public SelRegistro SelRegistroCondicoes(FatCondicaoPagamento pFiltro)
        {
            // Delegates to the static selector in filter mode. There is no try/catch here, so an
            // exception reaches the framework instead of becoming a 400 message list.
            return FatCondicaoPagamento.SelRegistroFatCondicaoPagamento(pFiltro, (int)EnumSelRegistro.Filtro);
        }

        [HttpPost]
        [Route("SelRegistroOrigem")]
        public SelRegistro SelRegistroOrigem(FinOrigemModulo pFiltro)
        {
            // The bound body is a FinOrigemModulo that only carries Empresa, Revenda and
            // Selecionados. A fresh module builds the selection in filter mode, and execute() runs
            // it before the object is returned.
            SelRegistro oSelRegistro = new FinOrigemModulo().SelecionarFinOrigem(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Selecionados, true, (int)EnumSelRegistro.Filtro);
            oSelRegistro.execute();
            return oSelRegistro;
        }

        [HttpGet]
        [Route("GetPoliticaComercializacao/{Empresa}/{Revenda}")]
        public ActionResult<FinPoliticaComercializacaoModel> GetPoliticaComercializacao(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetFinPoliticaComercializacao(Empresa,Revenda));
            }
            catch (Exception ex)
            {
                // This catch pattern repeats below: the exception becomes a list of user-facing
                // strings that is sent as the 400 body, so no exception escapes to the framework.
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, lista);
            }
        }

        [HttpPost]
        [Route("PostPoliticaComercializacao")]
        public ActionResult PostPoliticaComercializacao(FinPoliticaComercializacaoModel model)
        {
            try
            {
                modulo.PostFinPoliticaComercializacao(model);
                // The success body is plain text, here 'Políticas de Comercialização inserido(a)
                // com sucesso!'.
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Políticas de Comercialização"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpPut]
        [Route("PutPoliticaComercializacao/{PoliticaComercializacao}")]
        public ActionResult PutPoliticaComercializacao(FinPoliticaComercializacaoModel model, int PoliticaComercializacao)
        {
            // The record to change is identified by the route value, not by a code in the body.
            // For example, PUT .../PutPoliticaComercializacao/7 with Empresa 1 and Revenda 2 in
            // the body checks (1, 2, 7). This check sits before the try, so an exception from
            // VerificaBanco is not converted to the message list.
            if (!modulo.VerificaBanco((Int32)model.Empresa, (int)model.Revenda, PoliticaComercializacao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {PoliticaComercializacao}");
            }
            try
            {
                modulo.PutFinPoliticaComercializacao(model, PoliticaComercializacao);
                return Ok(String.Format("{0} alterado com sucesso!", "Políticas de Comercialização"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpDelete]
        [Route("DeletePoliticaComercializacao/{Empresa}/{Revenda}/{PoliticaComercializacao}")]

        public ActionResult DeletePoliticaComercializacao(int Empresa, int Revenda, int PoliticaComercializacao)
        {
            // This is the same existence check as the update, but all three key parts come from
            // the route. A missing record stops the request before
            // DeleteFinPoliticaComercializacao is reached.
            if (!modulo.VerificaBanco((Int32)Empresa, (int)Revenda, PoliticaComercializacao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {PoliticaComercializacao}");
            }
            try
            {
                modulo.DeleteFinPoliticaComercializacao(Empresa, Revenda, PoliticaComercializacao);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Políticas de Comercialização"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpGet]
        [Route("GetCondicoesPolitica/{Empresa}/{Revenda}/{PoliticaComercializacao}")]
        public ActionResult GetCondicoesPolitica(int Empresa, int Revenda, int PoliticaComercializacao)
        {
            try
            {
                // Lists the day conditions of one policy, selected by the three route values.
                return Ok(moduloPoliticaDias.GetFinPoliticaDias(Empresa, Revenda, PoliticaComercializacao));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpPost]
        [Route("PostCondicoesPolitica")]
        public ActionResult PostCondicoesPolitica(FinPoliticaDiasModel model)
        {
            try
            {
                moduloPoliticaDias.PostFinPoliticaDias(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Condições"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpPut]
        [Route("PutCondicoesPolitica/{DiasInicio}")]
        public ActionResult PutCondicoesPolitica(FinPoliticaDiasModel model, int DiasInicio)
        {
            // A condition row is keyed by four values: Empresa, Revenda and
            // PoliticaComercializacao from the body, and DiasInicio from the route. For example,
            // body (1, 2, 7) with route 30 checks the row (1, 2, 7, 30), and if nothing matches
            // the reply is 400 'Erro ao identificar a informação'.
            if (!moduloPoliticaDias.VerificaBanco(model.Empresa, model.Revenda, model.PoliticaComercializacao, DiasInicio))
            {
                return StatusCode(400, "Erro ao identificar a informação");
            }
            try
            {
                moduloPoliticaDias.PutFinPoliticaDias(model, DiasInicio);
                return Ok(String.Format("{0} alterado com sucesso!", "Condições"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpDelete]
        [Route("DeleteCondicoesPolitica/{Empresa}/{Revenda}/{PoliticaComercializacao}/{DiasInicio}")]
        public ActionResult DeleteCondicoesPolitica(int Empresa, int Revenda, int PoliticaComercializacao,int DiasInicio)
        {
            // All four key parts come from the route here, so the delete needs no body.
            if (!moduloPoliticaDias.VerificaBanco(Empresa, Revenda, PoliticaComercializacao, DiasInicio))
            {
                return StatusCode(400, "Erro ao identificar a informação");
            }
            try
            {
                moduloPoliticaDias.DeleteFinPoliticaDias(Empresa, Revenda, PoliticaComercializacao, DiasInicio);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Condições"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpGet]
        [Route("GetFinPoliticaOrigem/{Empresa}/{Revenda}/{PoliticaComercializacao}")]
        public ActionResult GetFinPoliticaOrigem(int Empresa, int Revenda, int PoliticaComercializacao)
        {
            try
            {
                return Ok(moduloPoliticaOrigem.GetFinPoliticaOrigem(Empresa,Revenda, PoliticaComercializacao));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpPut]
        [Route("UpdateFinPoliticaOrigem/{PoliticaComercializacao}")]
        public ActionResult UpdateFinPoliticaOrigem(FinPoliticaOrigemModulo pFiltro, int PoliticaComercializacao)
        {
            try
            {
                // The body binds to FinPoliticaOrigemModulo and is passed with the route's policy
                // code. Unlike the other updates, no VerificaBanco check runs first, so what
                // UpdateFinPoliticaOrigem does with an unknown code decides the outcome.
                moduloPoliticaOrigem.UpdateFinPoliticaOrigem(pFiltro, PoliticaComercializacao);
                return Ok(String.Format("{0} alterado com sucesso!", "Origens"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
    }
}
