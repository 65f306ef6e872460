/*
 * Serves the maintenance screens for Redução Z records of fiscal printers and two sets of child
 * rows keyed by the same Empresa, Revenda, Impressora and DtaReducao. The Alíquota bases add
 * PosicaoImpressora to that key, and the substituição tributária values add CodfiscalOperacaoSt.
 * Three module fields handle the main record, the bases and the ST values, while the lookup
 * endpoints for printers, users and fiscal operation codes create their own module on each call.
 * Each PUT and DELETE confirms the key exists before changing anything and returns 400 with a
 * plain string if not. Any exception from a module call becomes status 400 carrying the list of
 * user messages built by Conexao's singleton.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros/ManutencaoReducaoZ")]
    [ApiController]
    public class FatImpFiscalReducaoZController : ControllerBase
    {
        /// <summary>
        /// Handles the Redução Z record itself; the two fields below handle its child rows, and all
        /// three are built per controller instance.
        /// </summary>
        private FatImpFiscalReducaoZModulo modulo = new FatImpFiscalReducaoZModulo();
        private FatImpFiscalRedzStModulo moduloRedzSt = new FatImpFiscalRedzStModulo();
        private FatImpFiscalBaseModulo moduloBase = new FatImpFiscalBaseModulo();

        [AcceptVerbs("GET")]
        [Route("RetornaCodigoImpressoraFiscal/{Empresa}/{Revenda}")]
        public ActionResult<FatMntImpressoraFiscalCombo> RetornaCodigoImrpessoraFiscal(int Empresa, int Revenda)
        {
            try
            {
                // A fresh module is created here instead of a field, so it exists only for this
                // request's lookup.
                FatImpressoraFiscalModulo fatImpressoraFiscalModulo = new FatImpressoraFiscalModulo();
                return Ok(fatImpressoraFiscalModulo.GetFatImpressoraFiscalCombos(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("GET")]
        [Route("RetornaUsuarioReducaoZ")]
        public ActionResult<MelveLin.DTO.Models.Geral.UsuarioLoginModel> RetornaUsuarioReducaoZ()
        {
            try
            {
                // This action takes no route values, so the list it returns does not depend on
                // Empresa or Revenda.
                MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo usuarioModulo = new MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo();

                return Ok(usuarioModulo.RetornaListaUsuarioLogin());
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("GET")]
        [Route("MntReducaoZ/{Empresa}/{Revenda}")]
        public ActionResult<FatImpFiscalReducaoZModel> GetMntReducaoZ(int Empresa, int Revenda)
        {
            try
            {
                // Only Empresa and Revenda are passed, so this endpoint does no narrowing by
                // printer or date.
                return Ok(modulo.GetFatImpFiscalReducaoZ(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostMntReducao")]
        public ActionResult PostMntReducaoZ(FatImpFiscalReducaoZModel model)
        {
            try
            {
                // No existence check comes before the insert, so any rejection by the module
                // surfaces only through the exception path below.
                modulo.PostFatImpFiscalReducaoZ(model);
                return Ok("Manutenção de Reduções Z inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutMntReducao/{Impressora}/{DtaReducao}")]
        public ActionResult PutMntReducaoZ(FatImpFiscalReducaoZModel model, int Impressora, DateTime DtaReducao)
        {
            // DtaReducao is bound from the route as a DateTime, and with [ApiController] a value
            // that does not parse gets an automatic 400 before this line runs. The body's Empresa
            // and Revenda pair with the route's Impressora and DtaReducao to form the key.
            if (!modulo.ExisteRegistro(model.Empresa, model.Revenda, Impressora, DtaReducao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Impressora {Impressora} e Data Redução Z {DtaReducao}");
            }

            try
            {
                modulo.PutFatImpFiscalReducaoZ(model, Impressora, DtaReducao);
                return Ok("Manutenção de Reduções Z alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteMntReducaoZ/{Empresa}/{Revenda}/{Impressora}/{DtaReducao}")]
        public ActionResult DeleteMntReducaoZ(int Empresa, int Revenda, int Impressora, DateTime DtaReducao)
        {
            // Same key check as the PUT, but every key part comes from the route, so no body is
            // read.
            if (!modulo.ExisteRegistro(Empresa, Revenda, Impressora, DtaReducao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Impressora {Impressora} e Data Redução Z {DtaReducao}");
            }

            try
            {
                // Only the Redução Z key is passed to the module; whether its base and ST rows go
                // with it is decided there.
                modulo.DeleteFatImpFiscalReducaoZ(Empresa, Revenda, Impressora, DtaReducao);
                return Ok("Manutenção de Reduções Z excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetImpFiscalBase/{Empresa}/{Revenda}/{Impressora}/{DtaReducao}")]
        public ActionResult<FatImpFiscalBaseModel> GetImpFiscalBases(int Empresa, int Revenda, int Impressora, DateTime DtaReducao)
        {
            try
            {
                // Returns the bases under one Redução Z, selected by the same four key values that
                // ExisteRegistro uses to identify it.
                return Ok(moduloBase.GetFatImpFiscalBase(Empresa, Revenda, Impressora, DtaReducao));
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostFatImpFiscalBase")]
        public ActionResult PostFatImpFiscalBase(FatImpFiscalBaseModel model)
        {
            try
            {
                moduloBase.PostFatImpFiscalBase(model);
                return Ok("Alíquotas inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutImpFiscalBase/{PosicaoImpressora}")]
        public ActionResult PutImpFiscalBase(FatImpFiscalBaseModel model, string PosicaoImpressora)
        {
            // Unlike the Redução Z PUT, Impressora and DtaReducao are taken from the body and only
            // PosicaoImpressora comes from the route. This check sits outside the try, so its
            // exceptions bypass the message list.
            if (!moduloBase.VerificaBanco(model.Empresa, model.Revenda, model.Impressora, model.DtaReducao, PosicaoImpressora))
            {
                return StatusCode(400, $"Erro ao identificar algum campo");
            }
            try
            {
                // The module receives the body's Impressora and DtaReducao both inside the model
                // and as separate arguments.
                moduloBase.PutFatImpFiscalBase(model, model.Impressora, model.DtaReducao, PosicaoImpressora);
                return Ok("Valor das Alíquotas inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteImpFiscalBase/{Empresa}/{Revenda}/{Impressora}/{DtaReducao}/{PosicaoImpressora}")]
        public ActionResult DeleteImpFiscalBase(int Empresa, int Revenda, int Impressora, DateTime DtaReducao, string PosicaoImpressora)
        {
            // All five key parts come from the route here. PosicaoImpressora is a string, so
            // binding accepts any path segment and only the module check decides whether it
            // matches.
            if (!moduloBase.VerificaBanco(Empresa, Revenda, Impressora, DtaReducao, PosicaoImpressora))
            {
                return StatusCode(400, $"Erro ao identificar algum campo");
            }

            try
            {
                moduloBase.DeleteFatImpFiscalBase(Empresa, Revenda, Impressora, DtaReducao, PosicaoImpressora);
                return Ok("Valor das Alíquotas excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("GET")]
        [Route("RetornaCodigoFiscal/{Empresa}/{Revenda}")]
        public ActionResult RetornaCodigoFiscal(int Empresa, int Revenda)
        {
            try
            {
                // This local has the same name as the class field and hides it inside this method.
                // It is a FatCodfiscalOperacaoModulo, the same lookup that
                // FatImpressoraFiscalController exposes.
                FatCodfiscalOperacaoModulo modulo = new FatCodfiscalOperacaoModulo();
                return Ok(modulo.GetCodfiscalOperacao(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetFatImpFiscalRedzSt/{Empresa}/{Revenda}/{Impressora}/{DtaReducao}")]
        public ActionResult GetImpFiscalRedzSt(int Empresa, int Revenda, int Impressora, DateTime DtaReducao)
        {
            try
            {
                // Returns the ST rows of one Redução Z, keyed the same way as the base rows.
                return Ok(moduloRedzSt.GetFatImpFiscalRedzSt(Empresa, Revenda, Impressora, DtaReducao));
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostFatImpFiscalRedzSt")]
        public ActionResult PostImpFiscalRedzSt(FatImpFiscalRedzStModel model)
        {
            try
            {
                // Child rows are inserted on their own, apart from the Redução Z POST, and nothing
                // here checks that the parent record exists first.
                moduloRedzSt.PostFatImpFiscalRedzSt(model);
                return Ok("Valor Subst. Tributária inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutFatImpFiscalRedzSt/{CodfiscalOperacaoSt}")]
        public ActionResult PutmpFiscalRedzSt(FatImpFiscalRedzStModel model, int CodfiscalOperacaoSt)
        {
            // CodfiscalOperacaoSt comes from the route and the rest of the key from the body; the
            // module call below receives only the model and that code.
            if (!moduloRedzSt.VerificaBanco(model.Empresa, model.Revenda, model.Impressora, model.DtaReducao, CodfiscalOperacaoSt))
            {
                return StatusCode(400, $"Erro ao identificar algum campo");
            }

            try
            {
                moduloRedzSt.PutFatImpFiscalRedzSt(model, CodfiscalOperacaoSt);
                return Ok("Valor Subst. Tributária alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteFatImpFiscalRedzSt/{Empresa}/{Revenda}/{Impressora}/{DtaReducao}/{CodfiscalOperacaoSt}")]
        public ActionResult DeleteImpFiscalRedzSt(int Empresa, int Revenda, int Impressora, DateTime DtaReducao, int CodfiscalOperacaoSt)
        {
            // Same key check as the PUT, with every key part taken from the route.
            if (!moduloRedzSt.VerificaBanco(Empresa, Revenda, Impressora, DtaReducao, CodfiscalOperacaoSt))
            {
                return StatusCode(400, $"Erro ao identificar algum campo");
            }

            try
            {
                moduloRedzSt.DeleteFatImpFiscalRedzSt(Empresa, Revenda, Impressora, DtaReducao, CodfiscalOperacaoSt);
                return Ok("Valor Subst. Tributária excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, list);
            }
        }
    }
}
