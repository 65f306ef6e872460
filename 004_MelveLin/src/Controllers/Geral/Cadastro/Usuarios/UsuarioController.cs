/*
 * Exposes the user-related HTTP endpoints under Geral/Cadastros/Usuarios: login, password change
 * and strength, function and dashboard assignment, mailbox messages, menu lists, branch
 * (empresa/revenda) selection, session lifetime and token checks. Most actions hand their
 * arguments to UsuariosModulo, GerSessaoUsuarioModulo or LanreriaParametroModulo and turn the
 * result into a response. Failures leave in one of three shapes:
 * ExceptionManager.RetornaMensagemDeErro gives a status and value, Conexao.RetornaMensagemUsuario
 * gives a 400 with a message list, or older actions return HTTP 200 with error 7059 inside the
 * result object. EfetuarLogin has the longest path: optional decryption, the credential check,
 * active and blocked checks, a pending internal movement check per branch, then logging and a
 * login event.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral.Menus;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Geral.Cadastro.Usuarios
{
  [Route("Geral/Cadastros/Usuarios")]
  [ApiController]
  public partial class UsuarioController : ControllerBase
  {
    /// <summary>
    /// Module instances built once per controller instance and shared by the actions that use the
    /// fields; several actions ignore usuariosModulo and build their own UsuariosModulo instead.
    /// </summary>
    private readonly UsuariosModulo usuariosModulo;
    private readonly MelveLin.Geral.Modulos.GerRevendaModulo revendaModulo;
    private readonly MelveLin.Geral.Modulos.GerSessaoUsuarioModulo moduloSessao;
    private readonly LanreriaParametroModulo moduloLanreriaParametro;
    private readonly MelveLin.Application.Pecas.Modulo.PecParametroMovInternaModulo pecParametroMovInternaModulo;

    /// <summary>
    /// Every module is created with new here, so the dependency injection container has nothing to
    /// resolve for this controller.
    /// </summary>
    public UsuarioController()
    {
      usuariosModulo = new UsuariosModulo();
      revendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo();
      moduloSessao = new MelveLin.Geral.Modulos.GerSessaoUsuarioModulo();
      moduloLanreriaParametro = new LanreriaParametroModulo();
      pecParametroMovInternaModulo = new MelveLin.Application.Pecas.Modulo.PecParametroMovInternaModulo();
    }

    /// <summary>
    /// Returns the LanreriaParametroModulo.UtilizaWCD flag for the branch wrapped as { habilita }.
    /// GetGerImpressora checks the same flag before it lists printers.
    /// </summary>
    [HttpPost("ObterInputVisiveis/{Empresa}/{Revenda}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(object))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<object> ObterInputVisiveis(int Empresa, int Revenda)
    {
      try
      {
        var result = moduloLanreriaParametro.UtilizaWCD(Empresa, Revenda);
        return this.Ok(new { habilita = result });
      }
      catch (Exception ex)
      {
        // The status comes from the mapped error and falls back to 500 when the exception carries
        // none.
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// Sends the new password and its confirmation to the module, together with the logged user and
    /// branch from the body. Any exception becomes a 400 that holds only the exception message.
    /// </summary>
    [HttpPost("TrocaSenhaUsuario/{idUsuario}")]
    public ActionResult<bool> TrocaSenhaUsuario(int idUsuario, MelveLin.DTO.Models.Geral.Cadastro.Usuarios.TrocaSenhaUsuario senhaUsuario)
    {
      // This local hides the field of the same name, so this action works on a fresh module.
      var usuariosModulo = new UsuariosModulo();
      try
      {
        var retorno = usuariosModulo.TrocaSenhaUsuario(idUsuario, senhaUsuario.NovaSenha, senhaUsuario.NovaSenhaConf, senhaUsuario.usuarioLogado, senhaUsuario.empresa, senhaUsuario.revenda);
        return Ok(retorno);
      }
      catch (Exception ex)
      {
        return StatusCode(StatusCodes.Status400BadRequest, ex.Message);
      }
    }

    /// <summary>
    /// Returns the module's integer strength result unchanged. There is no try/catch, so an
    /// exception here goes to the ASP.NET Core pipeline and not to ExceptionManager.
    /// </summary>
    [HttpPost("ValidaForcaSenha")]
    public int ValidaForcaSenha(MelveLin.DTO.Models.Geral.Cadastro.Usuarios.ValidaForcaSenha validaSenha)
    {
      var usuariosModulo = new UsuariosModulo();
      var retorno = usuariosModulo.ValidaForcaSenha(validaSenha.senha);
      return retorno;
    }

    /// <summary>
    /// Anonymous login. Credentials are checked first, then user status, then every branch of the
    /// user, and only after that is the login result returned. Every rejection is a
    /// BeltaroException carrying 412, which the outer catch logs and turns into the response.
    /// </summary>
    [HttpPost("EfetuarLogin")]
    [AllowAnonymous]
    [ProducesResponseType(StatusCodes.Status423Locked, Type = typeof(ResponseErrorLocked))]
    [MethodGroup("MelveLin")]
    [MethodGroup("Catalogo.Seguranca")]
    public ActionResult<ResultadoLogin> EfetuarLogin(MelveLin.DTO.Models.Geral.Cadastro.Usuarios.EfetuarLogin efetuarLogin)
    {
      try
      {
        // Defaults the processing time to now when the client sends none. The value is copied into
        // the error listener payload further down.
        efetuarLogin.DataProcessamento ??= DateTime.Now;
        var _login = new Login();
        // Encrypted logins are replaced by the decrypted copy before anything else reads them, so
        // the log entry and ApolloLogin both see the plain login and password.
        if (efetuarLogin.Encrypted == true)
        {
          efetuarLogin = _login.DescriptarLogin(efetuarLogin);
        }
        SisLogSingleton.GravarLogAsync(new SisLogBaseModel { Descricao = "Solicitação de login para o usuário " + efetuarLogin.login, Processo = EnumListaProcessos.Geral, Operacao = EnumListaOperacoes.consulta }, EnumListaSeveridades.Informacao);

        // ApolloLogin returns an integer. Zero or more is taken as the user code for every later
        // call, and a negative value is a failed login that ends at the 412 below.
        var resultado = _login.ApolloLogin(efetuarLogin.login, efetuarLogin.senha);
        if (resultado >= 0)
        {
          // The inactive check runs before the blocked check, so a user who is both inactive and
          // blocked gets the inactive message.
          if(!usuariosModulo.UsuarioAtivo(resultado))
            throw new BeltaroException("Usuário inativo não permite Login.", new StackTrace(true), 412);
          if(usuariosModulo.UsuarioBloqueado(resultado))
            throw new BeltaroException("Usuário bloqueado não permite Login.\nFavor entrar em contato com o Administrador do Sistema para desbloqueio.", new StackTrace(true), 412);
          // Builds the login response, including the Filiais list that the loop below reads.
          var login = _login.ApolloResultadoLogin(resultado, efetuarLogin, new MelveLin.Faturamento.Modulo.FatVendedorModulo());
          var filiaisLogadas = new List<string>();

          // Each branch code has the form "empresa.revenda". For example, "3.12" gives empresa 3
          // and revenda 12. Codes that are null or have no dot are skipped and never show up in
          // the approved-branches log.
          foreach (var filial in login.Filiais)
          {
            if (filial.CodigoFilial != null && filial.CodigoFilial.Contains('.'))
            {
              var componentes = filial.CodigoFilial.Split('.');
              var empresa = componentes[0].ToInt();
              var revenda = componentes[1].ToInt();

              try
              {
                // Throws a BeltaroException when the branch has pending internal movement. Only
                // branches that get through this call are added to filiaisLogadas.
                pecParametroMovInternaModulo.BloqueiaSistemaCasoHouverMovimentacaoInternaPendente(empresa, revenda);
                filiaisLogadas.Add(filial.CodigoFilial);
              }
              catch (BeltaroException e)
              {
                // When the application name matches this value, the error goes to the listener
                // with the branch, menu, login result and request, and the loop moves on, so the
                // login still succeeds without that branch in the log. In any other application
                // the first blocked branch fails the whole login with 412. Only BeltaroException
                // is caught here; any other exception reaches the outer catch.
                if (ContextRequest.GetContextNomeAplicativo() == "Autoshop")
                {
                  var erro = new ErroListenerResponse()
                  {
                    DataProcessamento = efetuarLogin.DataProcessamento,
                    Empresa = empresa,
                    Revenda = revenda,
                    Menu = "86110",
                    Login = login,
                    LoginToken = efetuarLogin,
                    MensagemErro = e.Message
                  };
                  _login.RetornaErroListener(erro);
                }
                else
                  throw new BeltaroException(e.Message, null, 412);
              }
            }
          }

          // Runs once after all branches are checked, whatever the loop's result.
          pecParametroMovInternaModulo.MandarMsgAlertaMiPendenteNoMes();
          
          // Lists only the branches that passed the movement check, joined by commas.
          SisLogSingleton.GravarLogAsync(new SisLogBaseModel { Descricao = "Login aprovado para o usuário " + efetuarLogin.login + " nas filiais " + string.Join(',', filiaisLogadas), Processo = EnumListaProcessos.Geral, Operacao = EnumListaOperacoes.consulta }, EnumListaSeveridades.Informacao);

          // The login event goes to empresa 1, revenda 1 when the user has no branch flagged
          // Padrao.
          var empresaEvent = 1;
          var revendaEvent = 1;

          // Takes the first branch flagged Padrao. For example, with branches "1.2" (not Padrao)
          // and "4.7" (Padrao), the event is recorded for empresa 4, revenda 7.
          var firstFilial = login.Filiais != null && login.Filiais.Count > 0 ? login.Filiais.Where(filial => filial.Padrao).FirstOrDefault() : null; 
          if (firstFilial != null) 
          {
            empresaEvent = firstFilial.CodigoFilial.Split(".")[0].ToInt();
            revendaEvent = firstFilial.CodigoFilial.Split(".")[1].ToInt();
          }
          SisLogSingleton.GravaEvento(empresaEvent, revendaEvent, "LoginRealizado", new Dictionary<string, string>
          { 
            { "LoginUsuario", login.Usuario.Login },
            { "CodigoUsuario",login.Usuario.CodigoUsuario}
          });
          return Ok(login);
        }
        else
        {
          // Any negative ApolloLogin result ends here, with a generic message that does not say
          // whether the login or the password was wrong.
          throw new BeltaroException("Nome de usuário ou senha incorretos.", new StackTrace(true), 412);
        }
      }
      catch (Exception ex)
      {
        // Failures are logged at Informacao severity with the mapped message. The status falls
        // back to 412, unlike the 500 used by the other actions.
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        SisLogSingleton.GravarLogAsync(new SisLogBaseModel { Descricao = $"Falha ao solicitar login para o usuário {efetuarLogin.login}: {er.Value}", Processo = EnumListaProcessos.Geral, Operacao = EnumListaOperacoes.consulta }, EnumListaSeveridades.Informacao);
        return StatusCode(er.StatusCode ?? 412, er.Value);
      }
    }

    /// <summary>
    /// Both trailing route segments are optional. A missing menupai is sent as 0 and a missing
    /// carregarMenuApollo as false.
    /// </summary>
    [HttpGet("{usuario}/Menus/{empresa}/{revenda}/{menupai?}/{carregarMenuApollo?}")]
    public List<MenuUsuario> MenusUsuario(int usuario, int empresa, int revenda, int? menupai, bool? carregarMenuApollo = false)
    {
      if (menupai == null)
        menupai = 0;

      var usuariosModulo = new UsuariosModulo();
      
      return usuariosModulo.MenusUsuario(usuario, empresa, revenda, menupai ?? 0, carregarMenuApollo ?? false);
    }
    /// <summary>
    /// Maps each row of the first table into a RespostaFuncao whose POSSUI_FUNCAO text is kept
    /// as-is. CodigoUsuario is set only when at least one row comes back, so an unknown user gives
    /// an empty result with no code. Errors are reported inside the result with code 7059, and the
    /// HTTP status stays 200.
    /// </summary>
    [HttpPost("BuscaFuncoesUsuario/{CodigoUsuario}")]
    public ResultadoBuscaFuncoesUsuario BuscaFuncoesUsuario(string CodigoUsuario)
    {
      ResultadoBuscaFuncoesUsuario retorno = new ResultadoBuscaFuncoesUsuario();
      UsuariosModulo mod = new UsuariosModulo();
      try
      {
        DataTable query = mod.BuscaFuncoesUsuario(CodigoUsuario.ToInt()).Tables[0];
        if (query.Rows.Count > 0)
        {
          retorno.CodigoUsuario = CodigoUsuario;
          foreach (DataRow row in query.Rows)
          {
            RespostaFuncao faux = new RespostaFuncao();
            faux.Funcao = row["FUNCAO"].ToString();
            faux.DescricaoFuncao = row["DES_FUNCAO"].ToString();
            faux.UsuarioPossuiFuncao = row["POSSUI_FUNCAO"].ToString();
            faux.Modulos = row["MODULOS"].ToString();
            retorno.Funcoes.Add(faux);
          }
        }
      }
      catch (Exception e)
      {
        retorno.Resposta.Erro = 7059;
        retorno.Resposta.Mensagens.Add("[Erro 7059] " + e.Message);
      }
      return retorno;
    }

    
    /// <summary>
    /// Replaces all of the user's functions. Everything is deleted first, then only entries whose
    /// UsuarioPossuiFuncao is exactly "S" are inserted back, so any entry marked "N" or left empty
    /// ends up removed.
    /// </summary>
    [HttpPost("DefinirFuncoesUsuario/{CodigoUsuario}")]
    [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResultadoBuscaFuncoesUsuario))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(List<string>))]
    public ResultadoBuscaFuncoesUsuario DefinirFuncoesUsuario(string CodigoUsuario, [FromBody] List<RespostaFuncao> Funcoes)
    {
      ResultadoBuscaFuncoesUsuario retorno = new ResultadoBuscaFuncoesUsuario();
      try
      {
        UsuariosModulo mod = new UsuariosModulo();
        mod.DeleteTodasFuncoesUsuario(CodigoUsuario.ToInt());
        foreach (RespostaFuncao f in Funcoes)
        {
          if (f.UsuarioPossuiFuncao == "S")
          {
            mod.InsertFuncoesUsuario(CodigoUsuario.ToInt(), f.Funcao.ToInt());
          }
        }
        // Reads the functions back through BuscaFuncoesUsuario, so the response shows the stored
        // state and not the request body.
        retorno = BuscaFuncoesUsuario(CodigoUsuario);
      }
      catch (Exception e)
      {
        retorno.Resposta.Erro = 7059;
        retorno.Resposta.Mensagens.Add("[Erro 7059] " + e.Message);
      }
      return retorno;
    }

    [HttpGet("BuscaDashboard/{CodigoUsuario}")]
    public ActionResult BuscaDashboard(int CodigoUsuario)
    {
      try
      {
        UsuariosModulo mod = new UsuariosModulo();
        return Ok(mod.BuscaDashboardUsuario(CodigoUsuario));
      }
      catch (Exception e)
      {
        List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
        return StatusCode(StatusCodes.Status400BadRequest, erros);
      }
    }

    /// <summary>
    /// A PossuiMenu of "S" adds the menu to the dashboard and any other value removes it. Either
    /// way the response is the dashboard as it is after the change.
    /// </summary>
    [HttpPost("DefinirDashboardUsuario/{CodigoUsuario}/{CodigoMenu}/{PossuiMenu}")]
    public ActionResult DefinirDashboardUsuario(int CodigoUsuario, int CodigoMenu, string PossuiMenu)
    {
      try
      {
        if (PossuiMenu == "S")
        {
          usuariosModulo.InsertMenuDashboardUsuario(CodigoUsuario, CodigoMenu);
        }
        else
        {
          usuariosModulo.DeleteMenuDashboardUsuario(CodigoUsuario, CodigoMenu);
        }
        return Ok(usuariosModulo.BuscaDashboardUsuario(CodigoUsuario));
      }
      catch (Exception e)
      {
        List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
        return StatusCode(StatusCodes.Status400BadRequest, erros);
      }
    }

    /// <summary>
    /// Paging values and status come from the query string. Paginacao is always filled, but
    /// Mensagens is copied from Paginacao.Registros only when either paging value is 0, which is
    /// the default. For example, numeroPagina 2 with registrosPorPagina 20 returns an empty
    /// Mensagens, and the caller reads Paginacao instead.
    /// </summary>
    [HttpPost("BuscaCorreio/{CodigoUsuario}")]
    [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BuscaMensagensUsuarioResposta))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(List<string>))]
    public BuscaMensagensUsuarioResposta BuscaCorreio(string CodigoUsuario, string status, int numeroPagina = 0, int registrosPorPagina = 0)
    {
      var resposta = new BuscaMensagensUsuarioResposta();
      try
      {
        var usuarioModulo = new UsuariosModulo();
        resposta.Paginacao = usuarioModulo.BuscaMensagensUsuario(CodigoUsuario.ToInt(), status, numeroPagina, registrosPorPagina);
        resposta.Mensagens = new List<MensagemUsuario>();
        if (numeroPagina == 0 || registrosPorPagina == 0)
        {
          resposta.Mensagens = resposta.Paginacao.Registros;
        }
      }
      catch (Exception e)
      {
        resposta.Resposta.Erro = 7059;
        resposta.Resposta.Mensagens.Add("[Erro 7059] " + e.Message);
      }
      return resposta;
    }

    /// <summary>
    /// Same error shape as the other result-object actions: error 7059 with the message, and HTTP
    /// 200.
    /// </summary>
    [HttpPost("BuscaCadastroDeUsuarios")]
    public ResultadoCadastroUsuario BuscaCadastroDeUsuarios()
    {
      var _retorno = new ResultadoCadastroUsuario();
      try
      {
        var _usuarioModulo = new UsuariosModulo();
        _retorno.Usuarios = _usuarioModulo.BuscaCadastroDeUsuarios();

      }
      catch (Exception e)
      {
        _retorno.Resposta.Erro = 7059;
        _retorno.Resposta.Mensagens.Add("[Erro 7059] " + e.Message);
      }
      return _retorno;
    }

    [HttpPost("BuscaAprovacoesPendentes/{CodigoUsuario}")]
    [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BuscaAprovacaoPendenteResposta))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(List<string>))]
    public BuscaAprovacaoPendenteResposta BuscaAprovacoesPendentes(string CodigoUsuario)
    {
      var resposta = new BuscaAprovacaoPendenteResposta();
      try
      {
        UsuariosModulo mod = new UsuariosModulo();
        DataTable query = mod.BuscaAprovacoesPendentes(CodigoUsuario.ToInt()).Tables[0];
        if (query.Rows.Count > 0)
        {
          foreach (DataRow row in query.Rows)
          {
            ItemAprovacao faux = new ItemAprovacao();
            // Builds the same "empresa.revenda" code that EfetuarLogin splits. For example,
            // EMPRESA 3 and REVENDA 12 give "3.12".
            faux.CodigoFilial = row["EMPRESA"].ToString() + "." + row["REVENDA"].ToString();
            faux.CodigoAprovacao = row["APROVACAO"].ToString();
            faux.CodigoOs = row["NRO_OS"].ToString();
            faux.NomeCliente = row["NOME_CLIENTE"].ToString();
            faux.Veiculo = row["DES_MODELO"].ToString();
            faux.Placa = row["PLACA"].ToString();
            faux.NomeConsultor = row["NOME_SOLICITANTE"].ToString();
            faux.PorcentagemPecasSolicitado = row["PER_SOLICITADO"].ToString().ToDouble();
            faux.ValorPecasSolicitado = row["VAL_SOLICITADO"].ToString().ToDouble();
            faux.PorcentagemServicosSolicitado = row["PER_SOLICITADO_MO"].ToString().ToDouble();
            faux.ValorServicosSolicitado = row["VAL_SOLICITADO_MO"].ToString().ToDouble();
            faux.DataEmissaoOs = row["DTA_EMISSAO"].ToString();
            faux.CodigoFuncao = row["FUNCAO"].ToString().ToInt();
            faux.DescricaoFuncao = row["DES_FUNCAO"].ToString();
            resposta.Aprovacoes.Add(faux);
          }
        }
      }
      catch (Exception e)
      {
        resposta.Resposta.Erro = 7059;
        resposta.Resposta.Mensagens.Add("[Erro 7059] " + e.Message);
      }
      return resposta;
    }

    /// <summary>
    /// The message is identified by its date, sender and recipient together. Erro is set to 0
    /// explicitly on success so callers can test it.
    /// </summary>
    [HttpPost("DefinirMensagemLida")]
    public RespostaComandoResult DefinirMensagemLida(MensagemUsuario MensagemUsuario)
    {

      RespostaComandoResult retorno = new RespostaComandoResult();
      try
      {
        UsuariosModulo mod = new UsuariosModulo();
        mod.DefinirMensagemLida(MensagemUsuario.DataMensagem, MensagemUsuario.UsuarioOrigem, MensagemUsuario.UsuarioDestino);
        retorno.Erro = 0;
      }
      catch (Exception e)
      {
        retorno.Erro = 7059;
        retorno.Mensagens.Add("[Erro 7059] " + e.Message);
      }
      return retorno;
    }
    /// <summary>
    /// Gera a lista dos menus liberados no MelveLin. Os menus que o controller deles esta completo, os que tem a url de redirecionamento na 
    /// coluna MenuRedirecionamento e tambem os que tem o tipo de menu como * (para eventos especificos)
    /// </summary>
    [HttpGet("MenusLiberadosWEB")]
    public ActionResult<List<MenuUsuario>> MenusLiberadosWEB(int? empresa = null,int? revenda = null,int? usuario = null,int? menuPai = null)
    {
      try
      {
        return Ok(new UsuariosModulo().MenusLiberadosWEB(empresa,revenda,usuario,menuPai));
      }
      catch (Exception e)
      {
        // Errors come back as a 400 holding the user-facing message list from Conexao.
        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
      }
    }

    /// <summary>
    /// Lista os primeiros menus que o usuario possui acesso para ser exibido no frontend
    /// </summary>
    /// <param name="empresa">Codigo da Empresa</param>
    /// <param name="revenda">Codigo da Revenda</param>
    /// <param name="usuario">Codigo do usuario</param>
    [HttpGet("ExtraiMenusLiberadosWEB")]
    public ActionResult<string> ExtraiMenusLiberadosWEB(int? empresa = null,int? revenda = null,int? usuario = null)
    {
      try
      {
        return Ok(new UsuariosModulo().ExtraiMenusLiberadosWEB(empresa,revenda,usuario));
      }
      catch (Exception e)
      {
        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
      }
    }

    /// <summary>
    /// The forcaUsoMelveLin route value is passed to the module unchanged. The response is whatever
    /// string the module returns.
    /// </summary>
    [HttpPut("AtualizaPrivilegioMenu/{forcaUsoMelveLin}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<string> AtualizaPrivilegioMenu(GerUsuarioMenu dadosUsuario, bool forcaUsoMelveLin)
    {
      try
      {
        return Ok(new UsuariosModulo().AtualizaPrivilegioMenu(dadosUsuario, forcaUsoMelveLin));
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// The body is read explicitly from JSON. On success the response is a fixed confirmation text
    /// and not the created user.
    /// </summary>
    [HttpPost("CriarUsuarioParcial/{empresa}/{revenda}")]
    [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(List<string>))]
    public IActionResult CriarUsuarioParcial(int empresa,int revenda, [FromBody] MelveLin.DTO.Requests.Geral.UsuarioParcialRequest usuarioParcial)
    {
      try
      {
        usuariosModulo.CriarUsuarioParcial(empresa, revenda, usuarioParcial);
        return Ok(String.Format("{0} inserido(a) com sucesso!", "Usuário"));
      }
      catch (Exception e)
      {
        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
      }
    }

    [HttpPut("AtualizarUsuarioRevenda")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    public IActionResult AtualizarUsuarioRevenda(MelveLin.DTO.Requests.Geral.AtualizarUsuarioRevendaRequest request)
    {
      try
      {
        usuariosModulo.AtualizarUsuarioRevenda(request);
        return Ok(String.Format("{0} alterado com sucesso!", "Usuário"));
      }
      catch (Exception e)
      {
        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
      }
    }

    [HttpPut("AtualizarUsuarioRomaneio")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    public IActionResult AtualizarUsuarioRomaneio(MelveLin.DTO.Requests.Geral.AtualizarUsuarioRomaneioRequest request)
    {
      try
      {
        usuariosModulo.AtualizarUsuarioRomaneio(request);
        return Ok(String.Format("{0} alterado com sucesso!", "Usuário"));
      }
      catch (Exception e)
      {
        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
      }
    }
    /// <summary>
    /// Unlike ObterUsuarioRevenda, this action takes empresa, revenda and usuario from the query
    /// string, because the route has no placeholders for them.
    /// </summary>
    [HttpGet("ObterUsuarioRomaneio")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(GerUsuarioRomaneio))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    public IActionResult ObterUsuarioRomaneio(int empresa, int revenda, int usuario)
    {
      try
      {
        return Ok(usuariosModulo.ObterUsuarioRomaneio(empresa, revenda, usuario));
      }
      catch (Exception e)
      {
        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
      }
    }


    [HttpGet("ObterUsuarioRevenda/{empresa}/{revenda}/{usuario}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(GerUsuarioRevenda))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    public IActionResult ObterUsuarioRevenda(int empresa, int revenda, int usuario)
    {
      try
      {
        return Ok(usuariosModulo.ObterUsuarioRevenda(empresa, revenda, usuario));
      }
      catch (Exception e)
      {
        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
      }
    }


    /// <summary>
    /// Loads the branch through the GerRevendaModulo constructor that takes empresa and revenda,
    /// and returns its CNPJ passed through CNPUtils.EncriptarDados.
    /// </summary>
    [HttpGet("ObterCnpjEmpresa/{empresa}/{revenda}")]
    public ActionResult ObterCnpjEmpresa(int empresa,int revenda)
    {
      try
      {
        var rev = new GerRevendaModulo(empresa,revenda);
       
        return Ok(CNPUtils.EncriptarDados(rev.CNPJ));
      }
      catch (Exception e)
      {
        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
      }
    }

    /// <summary>
    /// The filter object carries the current empresa and revenda. execute() must run before the
    /// registro is returned, or the response would hold no results.
    /// </summary>
    [HttpGet("SelRegistroRevendaMenu/{empresaAtual}/{revendaAtual}")]
    public ActionResult<SelRegistro> SelRegistroRevendaMenu(int empresaAtual, int revendaAtual)
    {
      try
      {
        var empresas = new GerRevendaModulo() { Empresa = empresaAtual, Revenda = revendaAtual };


        // The numeric argument and the false flag are passed as they stand to the shared
        // revendaModulo.
        SelRegistro registro = revendaModulo.SelRegistroGerRevenda(empresas, 6, false);
        registro.execute();
        return Ok(registro);
      }
      catch (Exception e)
      {
        List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
        return StatusCode(StatusCodes.Status400BadRequest, erros);
      }
    }

    [HttpGet("ObterRevendaPadrao/{empresa}/{usuario}")]
    public ActionResult ObterRevendaPadrao(int empresa, int usuario)
    {
      try
      {
        var revenda = usuariosModulo.GetRevendaPadrao(empresa, usuario);
        return Ok(revenda);
      }
      catch (Exception e)
      {
        return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
      }
    }

    /// <summary>
    /// The user arrives here as a string, while ObterRevendaPadrao takes it as an int.
    /// </summary>
    [HttpPut("DefinirRevendaPadrao/{empresa}/{revenda}/{usuario}")]
    public ActionResult DefinirRevendaPadrao(int empresa, int revenda, string usuario)
    {
      try
      {
        usuariosModulo.DefineRevendaPadrao(empresa, revenda, usuario);
        return Ok();
      }
      catch (Exception e)
      {
        List<string> erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
        return StatusCode(StatusCodes.Status400BadRequest, erros);
      }
    }

    /// <summary>
    /// Returns the Token that the session module issues for the newly chosen branch.
    /// </summary>
    [HttpPut("TrocarRevendaSessao")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status403Forbidden, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<MelveLin.Seguranca.Token> TrocarRevendaSessao(EmpresaRevendaUsuarioRequest request)
    {
      try
      {
        return Ok(moduloSessao.TrocarRevendaSessao(request));
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// Two separate try blocks: if the session validity update fails, the action returns before any
    /// token work is done. After that, a token is refreshed only when access_token is present;
    /// otherwise an empty Token comes back with 200.
    /// </summary>
    [HttpPut("AtualizaValidadeSessaoUsuario")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<MelveLin.Seguranca.Token> AtualizaValidadeSessaoUsuario(AtualizaValidadeSessaoUsuarioRequest request)
    {
      try
      {
        moduloSessao.AtualizaValidadeSessaoUsuario(request);
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
      try
      {
        if (!String.IsNullOrEmpty(request.access_token))
          return Ok(MelveLin.Seguranca.TokenProvider.RefreshToken(request.access_token));

        return Ok(new MelveLin.Seguranca.Token());
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// When UtilizaWCD is false for the branch, an empty list is returned with 200 and
    /// GerImpressoraModulo is never called.
    /// </summary>
    [HttpPost("GetGerImpressora/{Empresa}/{Revenda}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GerImpressoraModel>))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<List<GerImpressoraModel>> GetGerImpressora(int Empresa, int Revenda)
    {
      try
      {
        if (!moduloLanreriaParametro.UtilizaWCD(Empresa, Revenda))
          return this.Ok(new List<GerImpressoraModel>());
        var result = new GerImpressoraModulo().GetGerImpressora(Empresa, Revenda);
        return this.Ok(result);
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// The route parameter is named usuario, and the active session id is bound as a double.
    /// </summary>
    [HttpGet("RetornaEmpresaRevendaUsuario/{usuario}/{idSessaoAtiva}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(MelveLin.DTO.Requests.Geral.RetornaInformacoesSessao))]
    [ProducesResponseType(StatusCodes.Status403Forbidden, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult RetornaInformacoesSessao(string usuario, double idSessaoAtiva)
    {
      try
      {
        return Ok(moduloSessao.RetornaInformacoesSessao(usuario, idSessaoAtiva));
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// Anonymous, so a session can be ended without a valid token. The session is removed by its id
    /// alone.
    /// </summary>
    [HttpDelete("Logout/{idSessaoAtiva}")]
    [AllowAnonymous]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(void))]
    [ProducesResponseType(StatusCodes.Status403Forbidden, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult Logout(double idSessaoAtiva)
    {
      try
      {
        moduloSessao.RemoveSessaoAtiva(idSessaoAtiva);
        return Ok();
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// Uses the static UsuariosModulo method, so the shared field is not involved. The registro
    /// runs before it is returned, and it converts implicitly to ActionResult.
    /// </summary>
    [HttpPost("SelecionaUsuarioAtivo")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    public ActionResult<SelRegistro> SelRegistroBuscaUsuariosAtivos(UsuarioBuscaSelRegistro request)
    {
      try
      {
        var registro = UsuariosModulo.SelRegistroBuscaUsuariosAtivos(request);
        registro.execute();
        return registro;
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// The bool from the module converts implicitly to ActionResult&lt;bool&gt;.
    /// </summary>
    [HttpPost("ValidarPermissaoUsuarioMenus")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    public ActionResult<bool> ValidarPermissaoUsuarioMenus(UsuarioPermissaoMenusModel request)
    {
      try
      {
        return usuariosModulo.ValidarPermissaoUsuarioMenus(request);
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// Anonymous. Any exception thrown during validation counts as an invalid token, so this action
    /// always answers 200 with true or false.
    /// </summary>
    [HttpPost("ValidarToken")]
    [AllowAnonymous]
    [MethodGroup("MelveLin")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    public ActionResult<bool> ValidarToken(ValidaToken request)
    {
      bool valido;
      try
      {
        valido = MelveLin.Seguranca.TokenProvider.ValidaToken(request.Token);
      }
      catch
      {
        valido = false;
      }

      return Ok(valido);
    }

    /// <summary>
    /// Verifica se um usuario possui uma função
    /// </summary>
    /// <param name="usuario">Codigo do Usuario</param>
    /// <param name="funcao">Codigo da Função</param>
    [HttpGet("PossuiFuncao/{usuario}/{funcao}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<bool> ConsultaUsuarioPossuiFuncao(int usuario, int funcao)
    {
      // The module's bool converts implicitly to ActionResult<bool>; mapped errors use the status
      // from the error, or 500.
      try
      {
        return usuariosModulo.UsuarioPossuiFuncao(usuario, funcao);
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    /// <summary>
    /// codigoSistema is not in the route, so [ApiController] binds it from the query string.
    /// </summary>
    [HttpGet("QtdNovasNotificacoes/{empresa}/{revenda}/{usuario}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(NovasNotificacoesModel))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<NovasNotificacoesModel> QtdNovasNotificacoes(int empresa, int revenda, int usuario, string codigoSistema)
    {
      try
      {
        return usuariosModulo.CalculaNotificacoes(empresa,revenda,usuario,codigoSistema);
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }
    
    
    /// <summary>
    /// All three simple parameters, the DateTime included, are bound from the query string because
    /// none of them appears in the route.
    /// </summary>
    [HttpPost("MarcarMensCorreioParaLida")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<string> MarcarMensCorreioParaLida(int origem, int usuario, DateTime dtaMensagem)
    {
      try
      {
        return usuariosModulo.AtualizaMensCorreiosParaLida(origem,usuario,dtaMensagem);
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }
    
    /// <summary>
    /// Returns the listener port text that the module stores for the user; errors are mapped the
    /// same way as in the other ExceptionManager-based actions.
    /// </summary>
    [HttpGet("PortaListener/{usuario}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<string> PortaListener(int usuario)
    {
      try
      {
        return usuariosModulo.ObterPortaListener(usuario);
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }
  }
}
