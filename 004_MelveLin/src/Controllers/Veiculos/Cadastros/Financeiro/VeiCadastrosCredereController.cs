using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Financeiro.Cadastros;
using System;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento.Modulo;
using System.Collections.Generic;
using MelveLin.Infra.Interfaces;
using MelveLin.Parcerias.Modulo;

namespace MelveLin.Controllers.Veiculos.Cadastros.Financeiro
{
    [Route("Veiculos/Cadastros/Financeiro/Credere")]
    [ApiController]
    public partial class VeiCadastrosCredereController : ControllerBase
    {
        /// <summary>
        /// These modules are instance fields, so a new set is created with each controller
        /// instance. ASP.NET Core builds a controller per request, so no module state is shared
        /// between requests.
        /// </summary>
        VeiRevendaCredereModulo moduloLojas = new VeiRevendaCredereModulo();
        /// <summary>
        /// A single logging helper is used by every action in this controller, so all failures here
        /// are written through the same Credere log.
        /// </summary>
        UteisCredereModulo uteisCredereModulo = new UteisCredereModulo();
        VeiProfissaoCredereModulo moduloProfissao = new VeiProfissaoCredereModulo();
        VeiBancoCredereModulo moduloBanco = new VeiBancoCredereModulo();

        #region Revenda/Loja
        /// <summary>
        /// Chama o módulo de consulta do informativos das revendas específicas do credere para a tela [RevendaLojaCredere.html/js]
        /// </summary>
        /// <returns> retorna uma lista de revendas</returns>
        [AcceptVerbs("GET")]
        [Route("GetRevendaLojaCredere")]
        [ProducesResponseType(200, Type = typeof(List<VeiRevendaCredereModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiRevendaCredereModel>> GetRevendaLojaCredere()
        {
            try
            {
                // The list is returned as the module gives it. No filtering or paging is applied
                // in this action.
                return Ok(moduloLojas.GetRevendaLojaCredere());
            }
            catch (Exception e)
            {
                // The exception is logged before it is turned into a response. This way it is
                // recorded even if building the error message fails. The text names the route and
                // method so a log entry can be traced to this endpoint; keep it in step if the
                // route changes.
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetRevendaLojaCredere] Método [GetRevendaLojaCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // If the exception manager supplies no status code, 500 is used. The body is the
                // manager's message value, not the raw exception, so screens get the same error
                // shape from every action in this controller.
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo de post do informativos das revendas específicas do credere para a tela [RevendaLojaCredere.html/js]
        /// </summary>
        /// <returns> retorna string ao finalizar insert</returns>
        [AcceptVerbs("POST")]
        [Route("PostRevendaLojaCredere")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostRevendaLojaCredere(VeiEmpresaCredereModel dados)
        {
            try
            {
                // The posted model is converted by SeparaParametros before the insert, which takes
                // the converted value and not the raw body. Keep the same conversion here and in
                // the put so that inserted and updated rows are built the same way.
                moduloLojas.PostRevendaLojaCredere(moduloLojas.SeparaParametros(dados));
                return Ok("Dados inserido com sucesso");
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PostRevendaLojaCredere] Método [PostRevendaLojaCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo de put do informativos das revendas específicas do credere para a tela [RevendaLojaCredere.html/js]
        /// </summary>
        /// <returns> retorna string ao finalizar update</returns>
        [AcceptVerbs("PUT")]
        [Route("PutRevendaLojaCredere/{EmpresaOrigem}/{RevendaOrigem}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutRevendaLojaCredere(VeiEmpresaCredereModel dados, int EmpresaOrigem, int RevendaOrigem)
        {
            try
            {
                // EmpresaOrigem and RevendaOrigem come from the route and identify the row as it
                // is stored now. The body carries the new values, so the company or store key
                // itself can be changed by this call. Do not read the original keys from the body
                // instead, or the row being edited could no longer be found.
                moduloLojas.PutRevendaLojaCredere(moduloLojas.SeparaParametros(dados), EmpresaOrigem, RevendaOrigem);
                return Ok("Dados alterados com sucesso");
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PutRevendaLojaCredere] Método [PutRevendaLojaCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo de delete do informativos das revendas específicas do credere para a tela [RevendaLojaCredere.html/js]
        /// </summary>
        /// <param name="empresa">Empresa que será deletado.</param>
        /// <param name="revenda">Revenda que será deletado.</param>
        /// <returns>Retorna uma string ao final do processo de delete</returns>
        [AcceptVerbs("DELETE")]
        [Route("DeleteRevendaLojaCredere/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteRevendaLojaCredere(int empresa, int revenda)
        {
            try
            {
                // empresa and revenda together identify the row to remove. Both come from the
                // route and must be integers for the route to match.
                moduloLojas.DeleteRevendaLojaCredere(empresa, revenda);
                return Ok("Dados deletados com sucesso");
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/DeleteRevendaLojaCredere] Método [DeleteRevendaLojaCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo de Consulta para o CNPLookup para revenda.
        /// </summary>
        /// <returns>Retorna lista de Revendas</returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda()
        {
            try
            {
                // This module is created inside the action, unlike the field modules, so it exists
                // only for this request.
                var _modulo = new GerRevendaModulo();
                // The selection list for stores comes from the general store module and not from
                // the Credere tables. It lists the dealership's own stores, which can then be
                // mapped.
                return Ok(_modulo.SelRegistroGerRevenda(""));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/SelecionaRevenda] Método [SelecionaRevenda].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }
        #endregion

        #region ProfissaoCredere
        /// <summary>
        /// Chama o módulo que faz get no informativo de profissão específico do credere
        /// </summary>
        /// <returns> retorna na tela profissãoCredere.html/js os dados a serem mostrados na tabela </returns>
        [AcceptVerbs("GET")]
        [Route("GetProfissaoCredere")]
        [ProducesResponseType(200, Type = typeof(List<VeiProfissaoCredereModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiProfissaoCredereModel>> GetProfissaoCredere()
        {
            try
            {
                // The list is returned whole to fill the profession table on the screen.
                return Ok(moduloProfissao.GetProfissaoCredere());
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetProfissaoCredere] Método [GetProfissaoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo que faz post no informativo de profissão específico do credere
        /// </summary>
        /// <returns> retorna string ao finalizar insert</returns>
        [AcceptVerbs("POST")]
        [Route("PostProfissaoCredere")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostProfissaoCredere(VeiPostProfissaoCredereModel dados)
        {
            try
            {
                // The post uses a separate input model from the one returned by the get. The
                // fields accepted on insert are whatever that model declares.
                moduloProfissao.PostProfissaoCredere(dados);
                return Ok("Dados inserido com sucesso");
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PostProfissaoCredere] Método [PostProfissaoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo que faz put na Profissao do credere
        /// </summary>
        /// <returns> retorna string ao fim do update</returns>
        [AcceptVerbs("PUT")]
        [Route("PutProfissaoCredere")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutProfissaoCredere(VeiProfissaoCredereModel dados)
        {
            try
            {
                // The update takes the full list model. The row to change is identified from the
                // body, since the route carries no key.
                moduloProfissao.PutProfissaoCredere(dados);
                return Ok("Dados alterados com sucesso");
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PutProfissaoCredere] Método [PutProfissaoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo que faz delete na Profissao do credere
        /// </summary>
        /// <returns> retorna string ao fim do delete</returns>
        [AcceptVerbs("DELETE")]
        [Route("DeleteProfissaoCredere/{id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult DeleteProfissaoCredere(int id)
        {
            try
            {
                // Any failure in the module, including a refusal to delete, surfaces only through
                // the catch below. No other code path returns a non-200 status.
                moduloProfissao.DeleteProfissaoCredere(id);
                // The message is fixed and does not include the id. A caller learns of success
                // only from the 200 status.
                return Ok($"{"profissão CREDERE"} excluído(s) com sucesso!");

            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/DeleteProfissaoCredere] Método [DeleteProfissaoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo de Consulta para o SelRegistro para profissão.
        /// </summary>
        /// <returns>Retorna lista de Profissão</returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaProfissao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroProfissao()
        {
            try
            {
                var _modulo = new FatProfissaoModulo();
                // Local professions come from the billing module. The partner's professions are
                // served by SelRegistroProfissaoCredere, and the screen maps one onto the other.
                return Ok(_modulo.SelRegistroProfissao());
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/SelecionaProfissao] Método [SelRegistroProfissao].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        #endregion

        #region BanksCredere
        /// <summary>
        /// Chama o módulo que faz get no informativo de banco específico do credere
        /// </summary>
        /// <returns> retorna na tela BancoCredere.html/js os dados a serem mostrados na tabela </returns>
        [AcceptVerbs("GET")]
        [Route("GetBancosCredere")]
        [ProducesResponseType(200, Type = typeof(List<VeiBancoCredereModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiBancoCredereModel>> GetBancosCredere()
        {
            try
            {
                // The list is returned whole to fill the screen's table.
                return Ok(moduloBanco.GetBancoCredere());
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetBancosCredere] Método [GetBancosCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo que faz post no informativo de banco específico do credere
        /// </summary>
        /// <returns> retorna string ao finalizar insert</returns>
        [AcceptVerbs("POST")]
        [Route("PostBancoCredere")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostBancoCredere(VeiPostBancoCredereModel dados)
        {
            try
            {
                // The bank insert uses its own post model, mirroring the profession insert.
                moduloBanco.PostBancoCredere(dados);
                return Ok("Dados inserido com sucesso");
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PostBancoCredere] Método [PostBancoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo que faz put na Banco do credere
        /// </summary>
        /// <returns> retorna string ao fim do update</returns>
        [AcceptVerbs("PUT")]
        [Route("PutBancoCredere")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutBancoCredere(VeiBancoCredereModel dados)
        {
            try
            {
                // As with professions, the bank update finds its row from values in the body and
                // not from the route.
                moduloBanco.PutBancoCredere(dados);
                return Ok("Dados alterados com sucesso");
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/PutBancoCredere] Método [PutBancoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo que faz delete na Banco do credere
        /// </summary>
        /// <returns> retorna string ao fim do delete</returns>
        [AcceptVerbs("DELETE")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("DeleteBancoCredere/{id}")]
        public ActionResult DeleteBancoCredere(int id)
        {
            try
            {
                // id comes from the route. A non-integer segment does not match this action's
                // parameter binding, so the module is never reached with it.
                moduloBanco.DeleteBancoCredere(id);
                // The interpolated text is a constant, so the response message is always the same
                // whatever id was deleted.
                return Ok($"{"banco CREDERE"} excluído(s) com sucesso!");

            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/DeleteBancoCredere] Método [DeleteBancoCredere].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Chama o módulo de Consulta para o SelRegistro para financeira.
        /// </summary>
        /// <returns>Retorna lista de Financeira</returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaFinanceira")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFinanceira()
        {
            try
            {
                // The cast on null picks the constructor overload that takes an
                // IMelveLinDbContext, so the call compiles without ambiguity. No context object is
                // handed over here; the module receives a null context.
                var _modulo = new FatFinanceiraModulo((IMelveLinDbContext)null);
                // The local finance company list is the local side of the bank mapping. The
                // partner side is served by SelRegistroBancoCredere.
                return Ok(_modulo.SelRegistroFinanceira(0));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/SelecionaFinanceira] Método [SelecionaFinanceira].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }

        /// <summary>
        /// Retorna os dados de um banco em específico
        /// </summary>
        /// <returns> retorna na tela BancoCredere os dados a serem utilizados </returns>
        [AcceptVerbs("GET")]
        [Route("GetBancoCredereFinanceira")]
        [ProducesResponseType(200, Type = typeof(VeiBancoCredereModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiBancoCredereModel> GetBancoCredereFinanceira(int financeira)
        {
            try
            {
                // financeira is not part of the route template, so it binds from the query string,
                // as in GetBancoCredereFinanceira?financeira=12. If the parameter is missing, it
                // binds as 0.
                return Ok(moduloBanco.GetBancoCredereFinanceira(financeira));
            }
            catch (Exception e)
            {
                uteisCredereModulo.GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetBancoCredereFinanceira] Método [GetBancoCredereFinanceira].", e);
                var msgException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgException.StatusCode.GetValueOrDefault(500), msgException.Value);
            }
        }
        #endregion
    }
}
