/*
 * Exposes HTTP endpoints for fiscal-code reference records. These cover a search driven by the
 * request body, insert, update and delete, all run through FatRefCodigoFiscalModulo, plus lookup
 * endpoints that fill combos and selection lists from six other modules. A separate group of
 * lookups sits under the Duplicacao/ prefix beside PostDuplicacao. Each action makes one module
 * call inside the same try/catch, which turns any exception into a 400 response whose body is the
 * message list built by Conexao. Update and delete first check that the record exists through
 * VerificaBanco, keyed by six route values. Every module is created in a field initializer, once
 * per controller instance.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros/FatRefCodigoFiscal")]
    [ApiController]
    public class FatRefCodigoFiscalController : ControllerBase
    {
        /// <summary>
        /// Handles the record itself: search, insert, update, delete, the existence check and
        /// duplication all go through this one instance.
        /// </summary>
        private FatRefCodigoFiscalModulo modulo = new FatRefCodigoFiscalModulo();
        private FatTipoTransacaoModulo moduloTipoTrans = new FatTipoTransacaoModulo();
        private FatCategoriaClienteModulo moduloFatCatCli = new FatCategoriaClienteModulo();
        private GerEstadoModulo moduloGerEstado = new GerEstadoModulo();
        private GerCodigoTributacaoModulo moduloCodTributacao = new GerCodigoTributacaoModulo();
        private FatCodfiscalOperacaoModulo moduloCodFisOpe = new FatCodfiscalOperacaoModulo();
        /// <summary>
        /// The cast fixes which constructor overload receives the null, so the call does not depend
        /// on how many reference-typed overloads exist.
        /// </summary>
        private VeiSituacaoModulo moduloVeiSituacao = new VeiSituacaoModulo((IMelveLinDbContext)null);

        /// <summary>
        /// POST is used so the search criteria arrive in the body. [ApiController] binds the
        /// complex request from the body and the three scalars from the route. A last segment that
        /// is not a boolean fails binding, so the framework returns a 400 before this method runs.
        /// </summary>
        [HttpPost]
        [Route("FatRefCodigoFiscal/{empresa}/{revenda}/{todasReferencias}")]
        public ActionResult<FatRefCodigoFiscalModel> GetFatRefCodigoFiscal(int empresa, int revenda, bool todasReferencias, FatRefCodigoFiscalSearchRequest request)
        {
            try
            {
                return Ok(modulo.GetFatRefCodigoFiscal(empresa, revenda, todasReferencias, request));
            }
            catch (Exception ex)
            {
                // Every failure maps to status 400, whatever the exception, so a client can tell a
                // failed lookup from a rejected request only by reading the message list.
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("ComboFatTipoTransacao")]
        public ActionResult<ComboFatTipoTransacao> ComboFatTipoTransacao()
        {
            try
            {
                return Ok(moduloTipoTrans.ComboFatTipoTransacao());
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("ComboFatCategoriaCliente")]
        public ActionResult<ComboFatCategoriaCliente> ComboFatCategoriaCliente()
        {
            try
            {
                return Ok(moduloFatCatCli.ComboFatCategoriaCliente());
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("SelRegistroCategoriaCliente")]
        public ActionResult<SelRegistro> SelRegistroCategoriaCliente()
        {
            try
            {
                // The module hands back a SelRegistro that is then executed here, so the query
                // runs inside this try and its failures reach the catch below.
                SelRegistro selRegistroFatCategoriaCliente = moduloFatCatCli.SelRegistroFatCategoriaCliente();
                selRegistroFatCategoriaCliente.execute();
                return Ok(selRegistroFatCategoriaCliente);
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }


        [HttpGet]
        [Route("ComboGerEstado")]
        public ActionResult<ComboGerEstado> ComboGerEstado()
        {
            try
            {
                return Ok(moduloGerEstado.ComboGerEstado());
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("SelRegistroCodigoTributacao/{empresa}")]
        public ActionResult<SelRegistro> SelRegistroCodigoTributacao(int empresa)
        {
            try
            {
                // Only empresa is passed, by name; every other parameter of the module method
                // keeps its default.
                SelRegistro selRegistroGerCodigoTributacao = moduloCodTributacao.SelRegistroGerCodigoTributacao(empresa: empresa);
                selRegistroGerCodigoTributacao.execute();
                return Ok(selRegistroGerCodigoTributacao);
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("SelRegistroCodigoTributacaoDes/{empresa}/{codigoTributacao}")]
        public ActionResult GetCodigoTributacaoDes(int empresa, int codigoTributacao)
        {
            try
            {
                // The result is passed through as an untyped ActionResult, so the response shape
                // is whatever GetGerCodigoTributacaoDes returns for that empresa and code.
                return Ok(moduloCodTributacao.GetGerCodigoTributacaoDes(empresa, codigoTributacao));
            }
            catch (Exception ex)
            {
                // Like the other actions in this file, this one sends the message list from
                // RetornaMensagemUsuario as the 400 body.
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("ComboCodFiscalOperacao/{empresa}/{revenda}")]
        public ActionResult<FatCodfiscalOperacaoCombo> ComboCodFiscalOperacao(int empresa, int revenda)
        {
            try
            {
                // The combo is scoped to the empresa and revenda taken from the route.
                return Ok(moduloCodFisOpe.GetCodfiscalOperacao(empresa, revenda));
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("SelRegistroCodFiscalOperacao/{empresa}/{revenda}")]
        public ActionResult<SelRegistro> SelRegistroCodFiscalOperacao(int empresa, int revenda)
        {
            try
            {
                // The third argument is true, and the module result is returned as it comes back.
                SelRegistro selRegistroCodfiscalOperacao = moduloCodFisOpe.SelRegistroCodfiscalOperacao(empresa, revenda, true);
                return Ok(selRegistroCodfiscalOperacao);
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("ComboVeiSituacao/{empresa}")]
        public ActionResult<ComboGerEstado> ComboVeiSituacao(int empresa)
        {
            try
            {
                // Runs on the module built in the field with a null context, filtered by the route
                // empresa.
                return Ok(moduloVeiSituacao.ComboVeiSituacao(empresa));
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpPost]
        [Route("InserirFatRefCodigoFiscal")]
        public ActionResult PostFatRefCodigoFiscal(FatRefCodigoFiscalModel model)
        {
            // Used only to build the success message text.
            string entidade = "Referência de Código Fiscal";

            try
            {
                modulo.PostFatRefCodigoFiscal(model);
                return Ok($"{entidade} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpPut]
        [Route("AlterarFatRefCodigoFiscal/{empresa}/{revenda}/{tipoTransacao}/{uf}/{categoria}/{codTriOri}")]
        public ActionResult PutFatRefCodigoFiscal(FatRefCodigoFiscalModel model, int empresa, int revenda, string tipoTransacao, string uf, int categoria, int codTriOri)
        {
            string entidade = "Referência de Código Fiscal";
            // This check sits outside the try, so an exception from VerificaBanco is not turned
            // into a message list. Its arguments run tipoTransacao, categoria, uf, while
            // PutFatRefCodigoFiscal takes tipoTransacao, uf, categoria, so keep each call's order
            // when editing either one.
            bool banco = modulo.VerificaBanco(empresa, revenda, tipoTransacao, categoria, uf, codTriOri);
            if (!banco)
            {
                // This rejection sends a single plain string as the body, not the list that the
                // catch produces.
                return StatusCode(400, "Erro ao localizar item.");
            }
            try
            {
                // The six route values locate the existing row, and the body model carries the
                // data to write, so the key and the new contents arrive separately.
                modulo.PutFatRefCodigoFiscal(model, empresa, revenda, tipoTransacao, uf, categoria, codTriOri);
                return Ok($"{entidade} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpDelete]
        [Route("DeleteFatRefCodigoFiscal/{empresa}/{revenda}/{tipoTransacao}/{uf}/{categoria}/{codTriOri}")]
        public ActionResult DeleteFatRefCodigoFiscal(int empresa, int revenda, string tipoTransacao, string uf, int categoria, int codTriOri)
        {
            string entidade = "Referência de Código Fiscal";
            // Same existence check as the update, also run before the try and with the same
            // argument order.
            bool banco = modulo.VerificaBanco(empresa, revenda, tipoTransacao, categoria, uf, codTriOri);
            if (!banco)
            {
                return StatusCode(400, "Erro ao localizar item.");
            }
            try
            {
                modulo.DeleteFatRefCodigoFiscal(empresa, revenda, tipoTransacao, uf, categoria, codTriOri);
                return Ok($"{entidade} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        /// <summary>
        /// Start of the Duplicacao/ group. These lists are built with the duplication variants of
        /// the module methods and are then executed or returned like the ones above.
        /// </summary>
        [HttpGet]
        [Route("Duplicacao/SelRegistrosFatTipoTransacao")]
        public ActionResult<SelRegistro> SelRegistrosFatTipoTransacao()
        {
            try
            {
                // The four positional arguments are passed as they stand to the module, and the
                // result is executed before it is returned.
                SelRegistro selRegistroFatTipoTransacao =
                    moduloTipoTrans.SelRegistrosFatTipoTransacao(true, "", false, "");
                selRegistroFatTipoTransacao.execute();
                return Ok(selRegistroFatTipoTransacao);
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("Duplicacao/SelRegistrosCategoriaCliente")]
        public ActionResult<SelRegistro> SelRegistrosCategoriaCliente()
        {
            try
            {
                // Differs from SelRegistroCategoriaCliente above only by the named isDuplicacao:
                // true argument.
                SelRegistro selRegistroFatCategoriaCliente =
                    moduloFatCatCli.SelRegistroFatCategoriaCliente(isDuplicacao: true);
                selRegistroFatCategoriaCliente.execute();
                return Ok(selRegistroFatCategoriaCliente);
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("Duplicacao/SelRegistrosGerEstado")]
        public ActionResult<ComboGerEstado> SelRegistrosGerEstado()
        {
            try
            {
                // Passes an empty string and true, and returns the module result directly.
                return Ok(moduloGerEstado.SelRegistroGerEstado("", true));
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpGet]
        [Route("Duplicacao/SelRegistrosCodigoTributacao/{empresa}")]
        public ActionResult<SelRegistro> SelRegistrosCodigoTributacao(int empresa)
        {
            try
            {
                // Same lookup as SelRegistroCodigoTributacao, with isDuplicacao set to true as
                // well as empresa.
                SelRegistro selRegistroGerCodigoTributacao = moduloCodTributacao.SelRegistroGerCodigoTributacao(isDuplicacao:true, empresa: empresa);
                selRegistroGerCodigoTributacao.execute();
                return Ok(selRegistroGerCodigoTributacao);
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }

        [HttpPost]
        [Route("Duplicacao/PostDuplicacao")]
        public ActionResult PostDuplicacao(DuplicacaoRequest request)
        {
            string entidade = "Duplicações";

            try
            {
                // The whole request goes to the module in one call, and the success message uses
                // the plural entity name.
                modulo.PostDuplicacaoFatRefCodigoFiscal(request);
                return Ok($"{entidade} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> msgs = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgs);
            }
        }
    }
}
