/*
 * Exposes HTTP endpoints that maintain financial origin records and that load the lookup data an
 * origin form draws on: cross references, HistoricoComplementar entries, accounts, alert users,
 * banks, caixas and rateios. Each action forwards route values or the bound body to a module held
 * in a field. Each wraps that call in a try/catch that replies 400 with the message list from
 * Conexao.GetInstance().RetornaMensagemUsuario. Alter and delete first call VerificaBanco with the
 * route key and refuse unknown codes with a 400 text. The class is partial, so the same controller
 * can also have actions declared elsewhere.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Parcerias;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models;
using MelveLin.Controllers.Configuracao.Cadastro.Usuarios;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Financeiro/Cadastros/OrigensPagamentos")]
    [ApiController]
    public partial class FinOrigemController : ControllerBase
    {
        /// <summary>
        /// There is one module per data source, each constructed along with the controller; each
        /// region below calls the one it needs.
        /// </summary>
        FinOrigemModulo modulo = new FinOrigemModulo();
        FinRefCruzadaModulo moduloRefCruzada = new FinRefCruzadaModulo();
        MelveLin.Contabilidade.Modulo.CTBHistoricoComplementarModulo moduloHistoricoCompl = new MelveLin.Contabilidade.Modulo.CTBHistoricoComplementarModulo();
        MelveLin.Contabilidade.Modulo.CTBContaModulo moduloConta = new MelveLin.Contabilidade.Modulo.CTBContaModulo();
        /// <summary>
        /// Another controller class is instantiated directly as a plain object to reach its
        /// GetUsuariosEnvioAlerta method, so it is not activated by the framework for this request.
        /// </summary>
        usuarioGeralCadastroController moduloUsuario = new usuarioGeralCadastroController();
        FinBancoModulo moduloBanco = new FinBancoModulo();
        FinCaixaModulo moduloCaixa = new FinCaixaModulo();
        CTBRateioModulo moduloRateio = new CTBRateioModulo();

        #region "Apresentar Dados Origem"
        [HttpGet]
        [Route("GetFinOrigem/{empresa}/{revenda}")]
        public ActionResult<FinOrigemModel> GetOrigem(int empresa, int revenda)
        {
            try
            {
                // Returns the origin records for the route's empresa and revenda, or a 400 with
                // the message list on any exception.
                return Ok(modulo.GetFinOrigem(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpPost]
        [Route("InserirFinOrigem")]
        public ActionResult PostGrupo(FinOrigemModel model)
        {
            try
            {
                modulo.PostFinOrigem(model);
                // The success text is 'Origem Financeira inserido(a) com sucesso!', and any
                // failure comes back as the 400 list.
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Origem Financeira"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        [HttpPut]
        [Route("AlterarFinOrigem/{empresa}/{revenda}/{origem}")]
        public ActionResult PutGrupo(FinOrigemModel model, int empresa, int revenda, int origem)
        {
            // The key comes entirely from the route. For example, .../AlterarFinOrigem/1/2/15
            // checks (1, 2, 15) and, if the record is found, passes those same values with the
            // body to PutFinOrigem. VerificaBanco runs outside the try, so its own exceptions are
            // not converted to the message list.
            if (!modulo.VerificaBanco(empresa, revenda, origem))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {origem}");
            }
            try
            {
                modulo.PutFinOrigem(model, empresa, revenda, origem);
                return Ok(String.Format("{0} alterado com sucesso!", "Origem Financeira"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }

        [HttpDelete]
        [Route("DeletarFinOrigem/{empresa}/{revenda}/{origem}")]

        public ActionResult DeleteFinOrigem(int empresa, int revenda, int origem)
        {
            // The existence check runs before the delete. An unknown code yields 400 'Erro ao
            // identificar o campo Código 15' for origem 15, and DeleteFinOrigem is never called.
            if (!modulo.VerificaBanco(empresa, revenda, origem))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {origem}");
            }
            try
            {
                modulo.DeleteFinOrigem(empresa, revenda, origem);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Origem Financeira"));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        #endregion

        #region "Ref Cruzada"

        [HttpGet]
        [Route("GetRefCruzada/{empresa}/{revenda}/{origem}")]
        public ActionResult<FinRefCruzadaOrigemModel> GetRefCruzada(int empresa, int revenda, int origem)
        {
            try
            {
                // Cross references of one origin, looked up by the full three-part key.
                return Ok(moduloRefCruzada.GetRefCruzadaOrigem(empresa, revenda, origem));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        #endregion       
        #region "Históricos"

        [HttpGet]
        [Route("GetHistoricoComplementar")]
        public ActionResult<CTBHistoricoComplementarModel> GetHistoricoComplementar()
        {
            try
            {
                // This route carries no empresa or revenda, so the call receives no company scope
                // from the request.
                return Ok(moduloHistoricoCompl.GetHistoricoComplementar());
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        #endregion       
        #region "Contas"

        [HttpGet]
        [Route("GetContas/{empresa}/{revenda}")]
        public IActionResult GetContas(int empresa, int revenda)
        {
            try
            {
                // Accounts offered for origins, scoped by empresa and revenda from the route.
                return Ok(moduloConta.GetCTBContasOrigem(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        #endregion       
        #region "Enviar Alerta a"

        [HttpGet]
        [Route("GetUsuarios")]
        public IActionResult GetUsuarios()
        {
            try
            {
                // Users offered as alert recipients, fetched through the directly created
                // controller object.
                return Ok(moduloUsuario.GetUsuariosEnvioAlerta());
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        #endregion       
        #region "Banco"

        [HttpGet]
        [Route("GetBancos/{empresa}/{revenda}")]
        public ActionResult SelecionarBancos(int empresa, int revenda)
        {
            try
            {
                // Banks for the origin form of the given empresa and revenda.
                return Ok(moduloBanco.SelecionarBancosOrigensPag(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        #endregion       
        #region "Caixa"

        [HttpGet]
        [Route("GetCaixas/{empresa}/{revenda}")]
        public ActionResult SelecionarCaixas(int empresa, int revenda)
        {
            try
            {
                // Caixas for the same form, scoped the same way as the banks.
                return Ok(moduloCaixa.SelecionarCaixasOrigensPag(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        #endregion       
        #region "Rateio"

        [HttpGet]
        [Route("GetRateio/{empresa}/{revenda}")]
        public ActionResult<CTBRateioModelOrigemPag> GetRateio(int empresa, int revenda)
        {
            try
            {
                // Rateio entries for origins, returned as the 200 body, or the 400 message list on
                // failure.
                return Ok(moduloRateio.GetRateioOrigemPag(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> lista = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, lista);
            }
        }
        #endregion
    }
}
