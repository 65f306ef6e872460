/*
 * Serves demand records for parts items over HTTP: search, a situation change that answers with a
 * refreshed list, reads of current and historical demand, and insert, update and delete of
 * historical demand. Every action forwards to one DemandaModulo field and maps failures to status
 * 400. Most actions build the error body with the Conexao message helpers, while the two GET reads
 * return the raw exception message.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{

    [Route("Pecas/Cadastro/Demanda")]
    [ApiController]
    public class PecDemandaController : ControllerBase
    {
        /// <summary>
        /// This field is shared by every action of the instance, and ASP.NET Core creates a new
        /// controller for each request by default.
        /// </summary>
        private DemandaModulo Demanda = new DemandaModulo();
        private readonly List<string> Mensagem = new();
        [HttpPost("PesquisarDemanda")]
        public ActionResult<DemandaModel> Get(DemandaFiltroModel demanda)
        {
            try
            {
                return Ok(Demanda.PostProcurar(demanda));
            }
            catch (Exception ex)
            {
                var errors = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, errors);
            }

        }

        [HttpPut("AlterarDemanda/{Empresa}/{ItemEstoque}/{Situacao}/{DesItemEstoque}/{ItemEstoquePub}")]
        public ActionResult<DemandaModel> PutDemanda(int Empresa, int ItemEstoque, char Situacao, string DesItemEstoque, string ItemEstoquePub)
        {
            try
            {
                // An empty return string means success; any other text is a message that becomes
                // the warning body of the 400 reply.
                string retorno = Demanda.PutDemanda(Empresa, ItemEstoque, Situacao,ItemEstoquePub);
                // The list is read before the result is checked, so it runs whether or not the
                // change succeeded. DesItemEstoque is used only here, not by the update itself.
                List<DemandaModel> Lista = Demanda.GetListaAtualizada(Empresa, ItemEstoque, DesItemEstoque, ItemEstoquePub);

                if (retorno == "")
                {
                    return Ok(new { mensagem = $"{"Demanda"} alterado com sucesso!", lista = Lista });
                }
                else
                {
                    return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning(retorno));
                }
            }
            catch (Exception ex)
            {
                var errors = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, errors);
            }

        }

        [HttpPut("AlterarDemandaSemDesc/{Empresa}/{ItemEstoque}/{Situacao}/{ItemEstoquePub}")]
        public ActionResult<DemandaModel> PutDemandaSemDesc(int Empresa, int ItemEstoque, char Situacao, string ItemEstoquePub)
        {
            try
            {
                // This route variant reuses PutDemanda with an empty DesItemEstoque, so its
                // success and failure responses match that action.
                return this.PutDemanda(Empresa,ItemEstoque,Situacao,"", ItemEstoquePub);
            }
            catch (Exception ex)
            {
                var errors = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, errors);                    
            }
        }

        // GET Peca Demanda Historica 

        [HttpGet("ObterDemandaHistorica/{Empresa}/{Revenda}/{ItemEstoque}")]
        public ActionResult<PecDemandaHistoricaModel> ObterDemandaHistorica(int Empresa,int Revenda, int ItemEstoque)
        {
            try
            {
                List<PecDemandaHistoricaModel> DemandaHistoricaModel = Demanda.GetDemandaHistorica(Empresa,Revenda, ItemEstoque);
                return Ok(DemandaHistoricaModel);
            }
            catch (Exception ex)
            {
                // Unlike the write actions, this sends back the plain exception message without
                // passing it through Conexao.
                return StatusCode(400, ex.Message);
            }
        }

        [HttpGet("ObterDemanda/{Empresa}/{Revenda}/{ItemEstoque}")]
        public ActionResult<DemandaHist> GetDemanda(int Empresa, int Revenda, int ItemEstoque)
        {
            try
            {
                List<DemandaHist> DemandaModel = Demanda.GetDemanda(Empresa, Revenda, ItemEstoque);
                return Ok(DemandaModel);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpPost("AdicionarDemandaHistorica")]
        public ActionResult<DemandaModel> AdicionarDemandaHistorica(PecDemandaHistoricaModel demanda)
        {
            try
            {
                // The insert runs only when the module's check passes; otherwise a 400 warning
                // names the item and nothing is written.
                if (Demanda.VerificaPostDemandaHistorica(demanda))
                {
                    Demanda.PostDemandaHistorica(demanda);
                }
                else
                {
                    return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning(($"Não é possível inserir demanda histórica no item estoque {demanda.ItemEstoque}")));
                }

                // Reached only after PostDemandaHistorica returns without throwing.
                return Ok($"{"Demanda Histórica"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var errors = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, errors);

            }

        }

        [HttpPut("AlterarDemandaHistorica/{AnoAntigo}/{MesAntigo}")]
        public ActionResult<DemandaModel> AlterarDemandaHistorica(PecDemandaHistoricaModel demanda, int AnoAntigo, int MesAntigo)
        {
            try
            {
                // AnoAntigo and MesAntigo come from the route, not the body, and go to the module
                // together with the posted model.
                Demanda.PutDemandaHistorica(demanda, AnoAntigo, MesAntigo);
                return Ok($"{"Demanda Histórica"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var errors = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, errors);
            }

        }

        [HttpPost("DeletarDemandaHistorica")]
        public ActionResult<DemandaModel> DeletarDemandaHistorica(PecDemandaHistoricaModel demanda)
        {
            try
            {
                // Deletion uses POST, so the record to remove is read from the request body rather
                // than from the route.
                Demanda.DeleteDemandaHistorica(demanda);
                return Ok($"{"Demanda Histórica"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var errors = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, errors);
            }

        }


    }

}
