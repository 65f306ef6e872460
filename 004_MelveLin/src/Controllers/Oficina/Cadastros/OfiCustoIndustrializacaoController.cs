/*
 * Serves the industrialization-cost maintenance routes under
 * "Oficina/Cadastros/MntCustoIndustrializacao" and forwards each request to one
 * OfiCustoIndustrializacaoModulo. The read, insert, update and delete actions turn any exception
 * into a 400 whose body is the message list from Conexao.RetornaMensagemUsuario. SelRegistroCusto
 * maps its errors through ExceptionManager instead. Update and delete first ask VerificaBanco
 * whether the company and cost pair is found, and they answer 400 without calling the module when
 * it is not.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/MntCustoIndustrializacao")]
    [ApiController]
    public class OfiCustoIndustrializacaoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates controllers per request by default, so this gives each request its
        /// own module instance.
        /// </summary>
        OfiCustoIndustrializacaoModulo modulo = new OfiCustoIndustrializacaoModulo();

        [HttpGet("MntCustoIndustrializacao/{empresa}")]
        public ActionResult<OfiCustoIndustrializacaoModel> GetMntCustoIndustrializacao(int empresa)
        {
            try
            {
                return Ok(modulo.GetOfiMntCustoIndustriacao(empresa));
            }
            catch (Exception ex)
            {
                // RetornaMensagemUsuario turns the exception into a list of user messages, called
                // here with an empty second argument. The status is always 400, whatever the
                // exception was.
                List<string> res = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, res);
            }
        }

        [HttpPost("SelecionarServico")]
        public MelveLin.Utils.CNPComponentes.SelRegistro SelecionarServico(MelveLin.Oficina.Modulo.OfiCustoIndustrializacaoModulo pFiltro)
        {
            // This action has no try/catch, so a failure while building or executing the selection
            // is not turned into a 400 here.
            MelveLin.Utils.CNPComponentes.SelRegistro SelRegistro = modulo.SelRegistroServico(pFiltro);
            // execute is run on the SelRegistro before it is returned, and the same object is then
            // serialized with a 200 status.
            SelRegistro.execute();
            return SelRegistro;
        }

        [HttpPost("InserirOfiMntCustoIndustrializacao")]
        public ActionResult PostMntCustoIndustrializacao(OfiCustoIndustrializacaoModel model)
        {
            try
            {
                modulo.PostOfiMntCustoIndustriacao(model);
                // Success is reported with a fixed message formatted from the entity title, not
                // with any value produced by the insert.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção do Custo de Industrialização"));
            }
            catch (Exception ex)
            {
                List<string> res = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, res);
            }
        }

        [HttpPut("AlterarOfiMntCustoIndustrializacao/{custo}")]
        public ActionResult PutMntCustoIndustrializacao(OfiCustoIndustrializacaoModel model, int custo)
        {
            // empresa is taken from the body while custo is taken from the route; for example, PUT
            // .../AlterarOfiMntCustoIndustrializacao/7 with empresa 1 in the body checks the pair
            // (1, 7). The check sits outside the try, so an exception thrown by VerificaBanco is
            // not caught here.
            if (!modulo.VerificaBanco(model.empresa, custo))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {custo}");
            }
            try
            {
                modulo.PutOfiMntCustoIndustriacao(model, custo);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção do Custo de Industrialização"));
            }
            catch (Exception ex)
            {
                List<string> res = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, res);
            }
        }

        [HttpDelete("DeletarOfiMntCustoIndustrializacao/{empresa}/{custo}")]
        public ActionResult DeleteMntCustoIndustrializacao(int empresa, int custo)
        {
            // Both values come from the route for a delete, and the same pre-check as the update
            // runs before the deletion is attempted.
            if (!modulo.VerificaBanco(empresa, custo))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {custo}");
            }
            try
            {
                modulo.DeleteOfiMntCustoIndustriacao(empresa, custo);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção do Custo de Industrialização"));
            }
            catch (Exception ex)
            {
                List<string> res = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, res);
            }
        }

        /// <summary>
        /// Rota para retornar select de custo.
        /// </summary>
        /// <param name="pFiltro">Dados do filtro.</param>
        /// <exception cref="Exception">
        ///     <para>Mensagem de erro padrão retornada pelo exception manager</para>
        /// </exception>
        [HttpPost("SelRegistroCusto")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroCusto(MelveLin.Oficina.Modulo.OfiCustoIndustrializacaoModulo pFiltro)
        {
            try
            {
                // Unlike SelecionarServico, this action returns the module's SelRegistro without
                // calling execute on it here.
                return Ok(modulo.SelRegistroCusto(pFiltro));
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }
    }
}
