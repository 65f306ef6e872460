/*
 * Exposes HTTP endpoints that read, create, update and delete Stone account records keyed by
 * Empresa and Revenda, plus four lookup lists. Every action hands its work to a
 * FinContaStoneModulo and wraps it in the same catch, which converts any exception through
 * ExceptionManager into a status code and body. Before persisting, insert and update reconcile the
 * account's DDA situation through StoneOpenBankingModulo. Insert and delete keep the injected
 * IOpenBankingProxyWS in step with the stored accounts, touching it only when the module reports
 * at least one affected row.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using MelveLin.Filters;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Modulos.Financeiro;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("api/[controller]")]
    [ApiController]
    public class FinContaStoneController : ControllerBase
    {
        /// <summary>
        /// Built with new rather than injected, so each controller instance, and by ASP.NET Core's
        /// default each request, gets its own module.
        /// </summary>
        private readonly FinContaStoneModulo _modulo = new FinContaStoneModulo();
        private readonly StoneOpenBankingModulo _stoneOpenBankingModulo = new StoneOpenBankingModulo();
        /// <summary>
        /// Supplied by dependency injection. InsereConta adds an account ID to it and
        /// ExcluirContaStone removes one.
        /// </summary>
        private readonly IOpenBankingProxyWS _sockets;

        public FinContaStoneController(IOpenBankingProxyWS sockets)
        {
            _sockets = sockets;
        }

        /// <summary>
        /// Returns whatever the module finds for the three route keys, wrapped in a 200 response.
        /// </summary>
        [HttpGet]
        [Route("BuscaConta/{Empresa}/{Revenda}/{accountId}")]
        [ProducesResponseType(200, Type = typeof(FinContaStoneModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BuscaConta(int Empresa, int Revenda, string accountId)
        {
            try
            {
                return Ok(_modulo.BuscaContaStone(Empresa, Revenda, accountId));
            }
            catch (Exception e)
            {
                // When the mapped error carries no status code, 500 is used. The same fallback is
                // repeated in every action below.
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        /// <summary>
        /// Lists all Stone accounts for one Empresa/Revenda pair through the module.
        /// </summary>
        [HttpGet]
        [Route("BuscaListaContas/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FinContaStoneModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinContaStoneModel>> BuscaListaContas(int Empresa, int Revenda)
        {
            try
            {
                return Ok(_modulo.BuscaListaContasStone(Empresa, Revenda));
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        [HttpPost]
        [Route("InsereConta")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InsereConta(FinContaStoneModel ContaStone)
        {
            try
            {
                // DDA registration runs only when it was requested ("S") and the account is not
                // already "AUTORIZADO". The status returned by InsereSacadoEletronico is
                // translated by GetSituacaoDDA and overwrites SituacaoDDA before the insert, so
                // the stored row carries the new situation. If this call throws, nothing is
                // inserted.
                if (ContaStone.CadastrarContaDDA == "S" && ContaStone.SituacaoDDA != "AUTORIZADO")
                    ContaStone.SituacaoDDA = new StoneOpenBankingModulo()
                        .GetSituacaoDDA( new StoneOpenBankingModulo().InsereSacadoEletronico(ContaStone.AccountId )
                        .Status);

                // countif is the number of rows the module reports as inserted. It drives both the
                // socket step and the response text.
                var countif = _modulo.InsereConta( ContaStone);

                if (countif > 0)
                {
                    // Consentimento is nullable, and null is read as 'N'. A socket is therefore
                    // opened only when the row was inserted and consent is explicitly 'S'.
                    if (ContaStone.Consentimento.GetValueOrDefault('N').Equals('S')) 
                    {
                        _sockets.AddSocket(ContaStone.AccountId);
                    }
                }

                // For example, one inserted row yields "1 registro(s) incluído(s)."
                return Ok($"{countif } registro(s) incluído(s).");
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        [HttpPut]
        [Route("AtualizaConta/{Empresa}/{Revenda}/{accountId}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(401, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(403, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(404, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaConta(int Empresa, int Revenda, string accountId, FinContaStoneModel Payload)
        {
            try
            {
                // The branches are tested in order, so a DDA request ("S") always wins.
                // "SOLICITADO" with "S" re-registers instead of failing. "SOLICITADO" with any
                // flag but "S", or "EM ANDAMENTO" with "N", is rejected. "AUTORIZADO" with "N"
                // removes the registration. Registration uses the route accountId, while removal
                // uses Payload.AccountId.
                if (Payload.CadastrarContaDDA == "S" && Payload.SituacaoDDA != "AUTORIZADO")
                    Payload.SituacaoDDA = new StoneOpenBankingModulo()
                        .GetSituacaoDDA(new StoneOpenBankingModulo().InsereSacadoEletronico(accountId).Status);
                else if (Payload.SituacaoDDA == "SOLICITADO" || (Payload.SituacaoDDA == "EM ANDAMENTO" && Payload.CadastrarContaDDA == "N"))
                {
                    // Thrown with status 412 so the catch below returns it as a precondition
                    // failure, and the database update is skipped.
                    throw new BeltaroException("Conta ainda não registrada no DDA. Aguarde a situação mudar para AUTORIZADO.",
                                            null, 412);
                }
                else if (Payload.SituacaoDDA == "AUTORIZADO" && Payload.CadastrarContaDDA == "N")
                    Payload.SituacaoDDA = new StoneOpenBankingModulo().DeletaSacadoEletronico(Payload.AccountId);

                // The route values select the record, and the payload supplies the new contents.
                var countif = _modulo.AtualizaConta(Empresa, Revenda,accountId,Payload);

                return Ok($"{ countif } registro(s) alterado(s).");
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        /// <summary>
        /// Only the stored record and its socket are touched here. No DDA call is made on deletion.
        /// </summary>
        [HttpDelete]
        [Route("ExcluirContaStone/{Empresa}/{Revenda}/{accountId}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirContaStone(int Empresa, int Revenda, string accountId)
        {
            try
            {
                var countif = _modulo.DeletaConta(Empresa, Revenda, accountId);

                // The socket is removed only when a row was actually deleted. A missing account
                // returns 200 with a count of 0 and leaves the sockets alone.
                if (countif > 0) 
                {
                    _sockets.RemoveSocket(accountId);
                }

                return Ok($"{ countif } registro(s) excluído(s).");
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        /// <summary>
        /// Returns the module's bank selection list for the Empresa/Revenda pair.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroBanco/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> ObtemSelRegistroBancoOpenBanking(int Empresa, int Revenda)
        {
            try
            {
                return Ok(_modulo.SelecionaBanco(Empresa, Revenda));
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

       
        /// <summary>
        /// Returns the module's transaction selection list, using the same error handling as the
        /// other lookups.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroTransacao/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObtemSelRegistroTransacao(int Empresa, int Revenda)
        {
            try
            {
                return Ok(_modulo.SelecionaTransacao(Empresa, Revenda));
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }
       
        /// <summary>
        /// Returns the module's group selection list for the given Empresa/Revenda.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroGrupo/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObteMSelRegistroGrupo(int Empresa, int Revenda)
        {
            try
            {
                return Ok(_modulo.SelecionaGrupo(Empresa, Revenda));

            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }

        
        /// <summary>
        /// Returns the module's origin selection list. It is the last of the four lookup endpoints,
        /// which share the same route shape.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroOrigem/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrigem(int Empresa, int Revenda)
        {
            try
            {
                return Ok(_modulo.SelecionaOrigem(Empresa, Revenda));
            }
            catch (Exception e)
            {
                var retornaMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(retornaMensagem.StatusCode ?? 500, retornaMensagem.Value);
            }
        }
    }
}
