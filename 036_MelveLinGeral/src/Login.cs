/*
 * Resolves a login and password to a user code, then builds the login result: the user's revendas
 * as filiais, an opened session, a license check and a token. ApolloLogin picks the password check
 * from a security setting, and ValidaSenhaUsuario wraps it for Base64-encoded input.
 * ApolloResultadoLogin must run after a successful check. It first runs the processing-date checks
 * in achouErroComDatas, then walks ObterRevendasUsuario to pick the default filial, opens the
 * session and validates the product key, then calls GeraTokenLogin. Errors that a client can
 * resolve from a specific menu are thrown as 423 with a ResponseErrorLocked payload; the others
 * use 412.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;

namespace MelveLin.Geral;

public class Login : BaseModulo
{
    #region Queries
    /// <summary>
    /// The value is read from empresa 1, revenda 1 only. Zero selects the decrypt-and-compare path
    /// in ApolloLogin, and any other value selects the encrypted lookup.
    /// </summary>
    private const string SqlCriterioSeguranca = "SELECT CRITERIO_SEGURANCA_SENHA \n" +
                                                        "FROM GER_REVENDA \n" +
                                                       "where EMPRESA = 1 \n" +
                                                         "AND REVENDA = 1";

    private const string SqlUsuarioLoginSenha = "SELECT USUARIO \n" +
                                                 "from GER_USUARIO \n" +
                                                "where LOGIN = :Login \n" +
                                                  "and SENHA = :Senha";


    private const string SqlUsuarioDados = "SELECT USUARIO CodigoUsuario, \n" +
                                                        "NOME NomeUsuario, \n" +
                                                        "GRUPO CodigoGrupo, \n" +
                                                        "STATUS Status, \n" +
                                                        "LOGIN Login \n" +
                                                   "from GER_USUARIO \n" +
                                                  "where USUARIO = :Usuario";

    private const string SQL_INFO_USUARIO = "select USUARIO as Usuario, \n" +
                                                         "SENHA as Senha \n" +
                                                    "from GER_USUARIO \n" +
                                                   "where LOGIN = :Login";
    #endregion
    /// <summary>
    /// Returns the USUARIO code of the matching user, or -1 when the login is unknown or the
    /// password does not match. Callers treat any value of zero or more as success.
    /// </summary>
    public int ApolloLogin(string login, string senha)
    {
        if (DbContext.ObterScalar<int>(SqlCriterioSeguranca) == 0)
        {
            // The login is upper-cased before the lookup, so the stored LOGIN values are expected
            // in upper case.
            var info = DbContext.Obter<UsuarioInfoModel>(SQL_INFO_USUARIO, new {Login = login.ToUpper()});
            if (info == null)
                return -1;

            // The stored password is passed through DeCript, and both sides are upper-cased, so
            // passwords that differ only in letter case match.
            if (senha.ToUpper() == BeltaroUtilsComponentes.DeCript(info.Senha).ToUpper())
                return info.Usuario;

            return -1;
        }
        else
        {
            // On this path the given password is run through Cript and must equal the stored SENHA
            // exactly. No row gives null, which is mapped to -1.
            senha = BeltaroUtilsComponentes.Cript(senha);
            return DbContext.ObterScalar<int?>(SqlUsuarioLoginSenha, new { Login = login.ToUpper(), Senha = senha }) ?? -1;
        }

    }

    /// <summary>
    /// When encrypted is true, both values are first Base64-decoded by DescriptarLogin. No other
    /// transformation happens before ApolloLogin.
    /// </summary>
    public bool ValidaSenhaUsuario(string login, string senha, bool encrypted = true)
    {
        var model = new EfetuarLogin()
        {
            login = login,
            senha = senha
        };

        if(encrypted)
            model = DescriptarLogin(model);

        if (ApolloLogin(model.login, model.senha) >= 0)
            return true;

        return false;
    }

    public string ObterIdNoICarros(int Usuario)
    {

        // Reads the ID_NO_ICARROS column of the user's default revenda (PADRAO = 'S').
        // ApolloResultadoLogin only tests whether the result is null or empty.
        var SQLobj = "  select A.ID_NO_ICARROS " +
            "    from GER_REVENDA A " +
            "   where A.EMPRESA = (select B.EMPRESA from GER_USUARIO_REVENDA B " +
            "  where A.EMPRESA = B.EMPRESA " +
            "  and A.REVENDA = B.REVENDA " +
            "  and B.PADRAO = 'S' and B.USUARIO = " + Usuario.ToString() + ") ";

        return DbContext.ObterScalar<string>(SQLobj);

    }
    public DateTime ObterDataEncerramento(int Usuario)
    {

        var SQLobj = "SELECT PEC.DATA_ENCERRAMENTO " +
            "  FROM PEC_PARAMETRO PEC, " +
                    "GER_USUARIO_REVENDA GUR " +
            " WHERE GUR.USUARIO = " + Usuario.ToString() + " " +
            "  AND GUR.PADRAO = 'S' " +
            "   AND PEC.EMPRESA = GUR.EMPRESA " +
            "   AND PEC.REVENDA = GUR.REVENDA ";

        // With no default revenda or no parameter row, the result is DateTime(0), which is ticks 0
        // (year 1, month 1). converteDataParaIntegerAnoMes turns that into 101, so every
        // processing date passes the "before encerramento" check.
        return DbContext.ObterScalar<DateTime?>(SQLobj)
                        .GetValueOrDefault(new DateTime(0));
    }
    #region Query
    /// <summary>
    /// iUsuario must already have been validated, for example by ApolloLogin. A valid
    /// login.CodigoFilial ("empresa.revenda") selects the session filial; otherwise the default
    /// revenda is used. fatVendedorModulo is only passed on when a session is opened.
    /// </summary>
    public ResultadoLogin ApolloResultadoLogin(int iUsuario, EfetuarLogin login, IFatVendedorModulo fatVendedorModulo = null)
    {
        string Marca;

        var retorno = new ResultadoLogin();
        var funcao = new FuncoesGerais();
        
        int? empresa;
        int? revendaAutorizada = null;
        int? empresaAutorizada = null;
        empresa = null;

        
        // The database's date and time, used by achouErroComDatas as the upper bound for the
        // processing date.
        var dataAtual = funcao.DataHoraBD();

        retorno.IntegraICarros = !string.IsNullOrEmpty(ObterIdNoICarros(iUsuario));
        DateTime DataEncerramento = ObterDataEncerramento(iUsuario);
        bool permissaodeacesso = false;
        // The application name under the "MelveLinPrincipal" context key is upper-cased here, so
        // these flags ignore letter case. Later checks compare it to "Autoshop" exactly.
        var isMelveLinVendas = ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal").ToUpper() == "MELVELINVENDAS";
        var isApolloAutoshop = ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal").ToUpper() == "AUTOSHOP";
        var isBeltaroVeiculos = ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal").ToUpper() == "MELVELINGESTAOSHOWROOM" ||
                             ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal").ToUpper() == "MELVELINVEICULOS" ||
                             ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal").ToUpper() == "VEICULO";
        // Ensures that only the first revenda that survives the filters gets the extra default
        // check for MelveLinVendas.
        var logaPrimeiraRevenda = true;

        // The list is ordered by empresa and then revenda, and it decides which revenda is "first"
        // below.
        var revendasUsuario = ObterRevendasUsuario(iUsuario, isMelveLinVendas);
        retorno.Usuario = DbContext.Obter<UsuarioModel>(SqlUsuarioDados, new { Usuario = iUsuario });
        // Throws before any filial or session is built if the processing date is out of range; the
        // processing date defaults to today. An empty revenda list also fails inside it, because
        // it reads element 0.
        achouErroComDatas(DataEncerramento, login.DataProcessamento ?? DateTime.Now.Date, dataAtual, retorno, revendasUsuario);
        foreach (var item in revendasUsuario)
        {
            // Maps the MARCA column to the Bandeira sent to the client. "SUZU" only becomes
            // "DRARORO" when RevendaVendeOutraMarca is 'S'; other codes pass through unchanged.
            if (item.Marca == "MITS" || (item.Marca == "SUZU" && item.RevendaVendeOutraMarca == 'S'))
                Marca = "DRARORO";
            else if(item.Marca == "MITS")
                Marca = "MIT";
            else if(item.Marca == "SUZU")
                Marca = "SZK";
            else
                Marca = item.Marca;

            if (isMelveLinVendas){
                // In MelveLinVendas, revendas whose TOY_PARAMETRO row has REVENDA_2S = 'S' are
                // left out of the filial list.
                var sql = $"select count(0) from TOY_PARAMETRO TP where TP.EMPRESA = {item.Empresa} and TP.REVENDA = {item.Revenda} and COALESCE(TP.REVENDA_2S, 'N') = 'S'";
                if (DbContext.ObterScalar<int>(sql) > 0)
                    continue;
            }

            // For Autoshop, revendas of an empresa without the "AUT" product released are dropped
            // silently.
            if (isApolloAutoshop && !ChaveMelveLinModulo.ProdutoLiberado(item.Empresa, "AUT")){
                continue;
            }

            // The revenda is dropped, and the flag is remembered so that, if no default filial
            // remains, the user gets the Autoshop menu message instead of the generic one.
            if (isApolloAutoshop && !new UsuariosModulo(item.Empresa, item.Revenda).UsuarioPossuiAcessoMenusAutoshop(iUsuario)){
                permissaodeacesso = true;
                continue;
            }

            var filial = new Filiais();
            // The code is "empresa.revenda"; empresa 2 with revenda 15 gives "2.15". The
            // CodigoFilial match below compares against this format.
            filial.CodigoFilial = $"{item.Empresa}.{item.Revenda}";
            filial.NomeFilial = item.NomeFantasia;
            filial.Bandeira = Marca;
            filial.Padrao = item.Padrao == 'S';
            filial.PPSoHabilitado = item.UtilizaPps == 'S';

            // If the user's own default revenda was a REVENDA_2S one, it was skipped above. The
            // first remaining revenda is then marked as default so a session can still be opened.
            if (isMelveLinVendas && logaPrimeiraRevenda)
            {
                logaPrimeiraRevenda = false;
                var sql = $"select count(0)\n" +
                                 "from GER_USUARIO_REVENDA GUR\n" +
                                "inner join TOY_PARAMETRO TP on (GUR.EMPRESA = TP.EMPRESA and GUR.REVENDA = TP.REVENDA)\n" +
                                "where COALESCE(GUR.PADRAO, 'N') = 'S'\n" +
                                  $"and GUR.USUARIO = {iUsuario}\n" +
                                  "and COALESCE(TP.REVENDA_2S, 'N') = 'S'";

                if (DbContext.ObterScalar<int>(sql) > 0)
                    filial.Padrao = true;
            }

            // When more than one filial is marked default, the last one in list order wins.
            if (filial.Padrao)
            {
                empresaAutorizada = item.Empresa;
                revendaAutorizada = item.Revenda;
            }
            retorno.Filiais.Add(filial);
        }

        if (empresaAutorizada != null && revendaAutorizada != null)
        {
            // For the vehicle applications, a salesperson status of 'O' at the default filial is
            // changed to 'L' during login. Any other status is left alone.
            if (isBeltaroVeiculos && new StatusVendedor().BuscaStatusVendedor(empresaAutorizada.Value, revendaAutorizada.Value, iUsuario) == 'O')
            {
                var request = new RequestMudarStatusVendedor
                {
                    Empresa = empresaAutorizada.Value,
                    Revenda = revendaAutorizada.Value,
                    Status = 'L',
                    Vendedor = iUsuario
                };
                new StatusVendedor().MudarStatusVendedor(request);
            }
        }
        else
        {
            // No filial ended up as default, so login stops here with 412. In this branch every
            // path throws.
            if (isApolloAutoshop && permissaodeacesso)
            {
                throw new BeltaroException("Usuário sem acesso aos menus WEB do AutoShop. Para acessar o sistema o usuário precisa de pelo menos um menu liberado ex.: Menu 70150 Oficina -> Recepção Atendimento", httpCode: 412);
            }

            throw new BeltaroException("[Erro 2009] Nenhuma Revenda vinculada a este usuário. Comunique o administrador do sistema.", httpCode: 412);
        }

        int Revenda = 0;

        if (!string.IsNullOrEmpty(login.CodigoFilial))
        {
            // The requested code is accepted only if it has at least two parts and, after ToInt on
            // each, matches a listed filial. For example, "3.7" is used only when filial "3.7"
            // survived the loop.
            string[] filial = login.CodigoFilial.Split(".");

            if (filial.Length >= 2 && retorno.Filiais.Any(f => f.CodigoFilial == $"{filial[0].ToInt()}.{filial[1].ToInt()}"))
            {
                retorno.Usuario.IdSessaoAtiva = Convert.ToInt64(new GerSessaoUsuarioModulo().IncluirSessaoUsuario(iUsuario, filial[0].ToInt(), filial[1].ToInt(), fatVendedorModulo));

                empresa = filial[0].ToInt();
                Revenda = filial[1].ToInt();
            }
        }

        // A zero IdSessaoAtiva means no session was opened for a requested filial, so the session
        // falls back to the default filial.
        if (retorno.Usuario.IdSessaoAtiva == 0)
        {
            if (empresaAutorizada != null && revendaAutorizada != null)
            {
                retorno.Usuario.IdSessaoAtiva = Convert.ToInt64(new GerSessaoUsuarioModulo().IncluirSessaoUsuario(iUsuario, empresaAutorizada.Value, revendaAutorizada.Value, fatVendedorModulo));
                empresa = empresaAutorizada;
                Revenda = revendaAutorizada.Value;
            }
            else
            {
                retorno.Usuario.IdSessaoAtiva = Convert.ToInt64(new GerSessaoUsuarioModulo().IncluirSessaoUsuario(iUsuario, revendasUsuario.First().Empresa, revendasUsuario.First().Revenda, fatVendedorModulo));
                empresa = revendasUsuario.First().Empresa;
                Revenda = revendasUsuario.Where(x => x.Empresa == empresa).FirstOrDefault()?.Revenda ?? 0;
            }
        }

        // Despite its type, this variable carries the empresa code of the session. It feeds the
        // license query, the menu permission check and the token, and falls back to 1.
        int TamanhoCnpj = 1;
        try
        {
            TamanhoCnpj = empresa ?? empresaAutorizada ?? 1;

        }
        catch
        { }
        ChaveMelveLinModulo produto = new ChaveMelveLinModulo();



        // License data is always taken from revenda 1 of the empresa. A missing row leaves
        // DadosChave null, and the next line then fails.
        string sql2 = "select GER.CNPJ as Cnpj, \n" +
                                        "COALESCE(GER.NOME_FANTASIA, GER.RAZAO_SOCIAL) NomeEmpresa, \n" +
                                        "GEM.CHAVE_LIBERACAO as Chave, \n" +
                                        "GEM.NUMERO_FILIAIS AS NumeroLicenca \n" +
                                        "from GER_EMPRESA GEM \n" +
                                        "inner join GER_REVENDA GER on (GEM.EMPRESA = GER.EMPRESA) \n" +
                                        "where GER.EMPRESA = :emp\n" +
                                        "and GER.REVENDA = 1";

        var DadosChave = DbContext.Obter<DadosChave>(sql2, new { emp = TamanhoCnpj});

        // Only the first eight characters are kept, which is the CNPJ root that identifies the
        // company across its branches. The value must therefore hold at least eight characters.
        DadosChave.Cnpj = DadosChave.Cnpj.Substring(0, 8);
        ChaveValidaModel chaveValida = new ChaveValidaModel();
        try
        {
            // Only the exact message "Chave inválida ou expirada." is turned into a login error.
            // Any other exception is swallowed, and login continues with the default
            // ChaveValidaModel.
            chaveValida = produto.ChaveValida(DadosChave.Cnpj, DadosChave.Chave, DateTime.Now, DadosChave.NumeroLicenca);
        }
        catch (Exception ex)
        {
            if (ex.Message == "Chave inválida ou expirada.")
            {
                // A user who may open menu 15050 for this empresa and revenda gets a 423 with a
                // token and listener data, so the client can open the key update screen. Everyone
                // else gets 412.
                if (funcao.PermissaoMenu(15050, TamanhoCnpj, Revenda, iUsuario))
                {
                    ResponseErrorLocked errorBLokedResponse = new ResponseErrorLocked
                    {
                        Message = "Chave do produto inválida ou expirada, atualize para prosseguir",
                        Metadata = new ResponseErrorListener()
                        {
                            Empresa = TamanhoCnpj,
                            Revenda = Revenda,
                            Usuario = iUsuario,
                            Login = retorno.Usuario.Login,
                            OrigemMenu = ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal") == "Autoshop" ? null : "MelveLin",
                            Menu = "15050",
                            PortaListener = new UsuariosModulo().ObterPortaListener(iUsuario),
                            DataProcessamento = login.DataProcessamento ?? DateTime.Now.Date,
                            Token = GeraTokenLogin(
                            new DadosTokenLoginModel
                            {
                                CodigoUsuario = iUsuario,
                                Empresa = TamanhoCnpj,
                                Revenda = Revenda,
                                Grupo = retorno.Usuario.CodigoGrupo,
                                IdSessaoAtiva = retorno.Usuario.IdSessaoAtiva,
                                NomeUsuario = retorno.Usuario.NomeUsuario,
                                UserName = retorno.Usuario.Login,
                                ModulosContratados = chaveValida.Produtos
                            }, login),
                        }
                    };
                    throw new BeltaroException(errorBLokedResponse.Message, statusCode: 423, source: errorBLokedResponse);
                }
                throw new BeltaroException("Chave do produto inválida ou expirada, contate o administrador", httpCode: 412);
            }
        }

        // When ModulosContratados is null, GeraTokenLogin looks the modules up from the empresa
        // instead.
        retorno.Token = GeraTokenLogin(
            new DadosTokenLoginModel
            {
                CodigoUsuario = iUsuario,
                Empresa = TamanhoCnpj,
                Revenda = Revenda,
                Grupo = retorno.Usuario.CodigoGrupo,
                IdSessaoAtiva = retorno.Usuario.IdSessaoAtiva,
                NomeUsuario = retorno.Usuario.NomeUsuario,
                UserName = retorno.Usuario.Login,
                ModulosContratados = chaveValida.Produtos
            }, login);

        return retorno;
    }

    /// <summary>
    /// Mutates and returns the same instance, replacing login and senha with their Base64-decoded
    /// values.
    /// </summary>
    public EfetuarLogin DescriptarLogin(EfetuarLogin model)
    {
        model.login = model.login.Base64Decode();
        model.senha = model.senha.Base64Decode();
        return model;
    }

    private List<RevendaLoginModel> ObterRevendasUsuario(int usuario, bool melveLinVendas)
    {
        // A user in group 0 (see UsuarioAdministradorApollo) gets a left join, so every revenda is
        // listed, with Padrao 'N' where no link exists. Other users only see the revendas linked
        // to them. MelveLinVendas restricts the list to MARCA 'TOYO'.
        var sql = $"select GR.EMPRESA Empresa,\n" +
                          "GR.REVENDA Revenda, \n" +
                          "GPP.UTILIZA_PPS UtilizaPps,  \n" +
                          "GR.RAZAO_SOCIAL RazaoSocial, \n" +
                          "GR.NOME_FANTASIA NomeFantasia, \n" +
                          "GR.MARCA Marca, \n" +
                          "coalesce(GUR.PADRAO, 'N') Padrao, \n" +
                          "GR.REVENDA_VENDE_OUTRA_MARCA RevendaVendeOutraMarca \n" +
                     $"from GER_REVENDA GR  \n" +
                    (UsuarioAdministradorApollo(usuario) ? "left" : "inner") + " join \n" +
                          "(select EMPRESA, REVENDA, USUARIO, PADRAO  \n" +
                             "from GER_USUARIO_REVENDA) GUR on (GUR.EMPRESA = GR.EMPRESA  \n" +
                                                           "and GUR.REVENDA = GR.REVENDA  \n" +
                                                           $"and GUR.USUARIO = {usuario}) \n" +
                  "left join (select EMPRESA, REVENDA, UTILIZA_PPS \n" +
                             "from GER_PARAMETRO_PPS) GPP on (GPP.EMPRESA = GR.EMPRESA \n" +
                                                         "and GPP.REVENDA = GR.REVENDA)\n" +
                   (melveLinVendas ? "where GR.MARCA = 'TOYO'" : "") + " \n" +
                  "order by GR.EMPRESA, GR.REVENDA";

        return DbContext.ObterLista<RevendaLoginModel>(sql);
    }

    /// <summary>
    /// The token's UserName comes from login.login, not from dadosTokenLogin.UserName, so callers
    /// must pass an EfetuarLogin whose login field is filled. Modules are looked up by empresa only
    /// when the given list is null.
    /// </summary>
    private Token GeraTokenLogin(DadosTokenLoginModel dadosTokenLogin, EfetuarLogin login)
    {
        List<string> listaModulos;
        if (dadosTokenLogin.ModulosContratados != null)
            listaModulos = dadosTokenLogin.ModulosContratados;
        else
            listaModulos = ChaveMelveLinModulo.ListaModulosContratados(dadosTokenLogin.Empresa);

        return TokenProvider.GenerateToken(new DadosGeraTokenModel
        {
            CodigoUsuario = dadosTokenLogin.CodigoUsuario,
            UserName = login.login,
            ModulosContratados = listaModulos,
            Empresa = dadosTokenLogin.Empresa,
            Revenda = dadosTokenLogin.Revenda,
            Grupo = dadosTokenLogin.Grupo,
            IdSessaoAtiva = dadosTokenLogin.IdSessaoAtiva,
            NomeUsuario = dadosTokenLogin.NomeUsuario
        });
    }

    /// <summary>
    /// Builds year*100+month by joining the year with a two-digit month. Year 1, month 1 gives
    /// "1"+"01" = 101, and a month of 9 always contributes the digits 09, so the values order
    /// correctly.
    /// </summary>
    public int converteDataParaIntegerAnoMes(DateTime dataAlvo) => (dataAlvo.Year+""+dataAlvo.Month.ToString("00")).ToInt();

    /// <summary>
    /// Compares processing, today, database and encerramento dates at month resolution only, and
    /// the first failing rule wins. It returns normally or throws: 412 through RetornaErroListener
    /// for the Autoshop cases, otherwise an exception carrying the message.
    /// </summary>
    public void achouErroComDatas(DateTime dataEncerramento, DateTime dataProcessamento, DateTime dataBanco, ResultadoLogin login, List<RevendaLoginModel> empresasRevendas)
    {
        // Reads the first element, so the list must not be empty.
        int empresaDoToken = empresasRevendas[0].Empresa;//Funcao Erro retorno necessita dessas info
        int RevendaDoToken = empresasRevendas[0].Revenda;
        int intProcessamento = converteDataParaIntegerAnoMes(dataProcessamento);
        int intHoje = converteDataParaIntegerAnoMes(DateTime.Now.Date);
        int intEncerramento = converteDataParaIntegerAnoMes(dataEncerramento);
        int intBanco = converteDataParaIntegerAnoMes(dataBanco);
        // This is one month after encerramento. A processing date of month M+1, with encerramento
        // in month M, matches this value.
        int intEncerramento2meses = converteDataParaIntegerAnoMes(dataEncerramento.AddMonths(1));
        var strMsg = "";

        // Built up front but only used on the two Autoshop paths. It points the client at menu
        // 82510 and requires function 247 for the 423 response.
        var erro = new ErroListenerResponse()
        {
            DataProcessamento = dataProcessamento,
            Empresa = empresaDoToken,
            Revenda = RevendaDoToken,
            Menu = "82510",
            Login = login,
            Funcao = 247,//Erro 2052
            LoginToken = new EfetuarLogin
            {
                login = login.Usuario.Login
            },
            MensagemErro = $"[Erro 2052] Mês/Ano da Data de processamento não pode ser superior a dois meses que a data de encerramento.\r\n" +
                                             $"\r\nAltere o login para Login [{dataEncerramento}] e execute a classificação em: " +
                                             "[Peças - Gerenciamento do Estoque - Planejamento - Classificação por frequência e valor] selecione as empresas e clique em [Executar]." +
                                             " Necessária " + "função 247"
        };

        if (intProcessamento < intEncerramento)
        {
            strMsg = $"[Erro 2701] Data de processamento não pode ser menor que a data de encerramento [{intEncerramento}].";
        }
        else if (intProcessamento > intBanco)
        {
            strMsg = $"[Erro 2702] Data de processamento não pode ser maior que a data do banco [{intBanco}].";
        }
        else if (intHoje > intEncerramento2meses)
        {
            // In Autoshop, processing exactly one month past encerramento goes to
            // RetornaErroListener, which throws the 423 or 412 itself.
            if (intProcessamento == intEncerramento2meses && ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal") == "Autoshop")
                RetornaErroListener(erro);
            else
                strMsg = $"[Erro 2052] Mês/Ano da Data de processamento não pode ser superior a dois meses que a data de encerramento.\r\n" +
                                          $"\r\nAltere o login para Login [{intEncerramento2meses}] e execute a classificação em: " +
                                          "[Peças - Gerenciamento do Estoque - Planejamento - Classificação por frequência e valor] selecione as empresas e clique em [Executar].";
        }
        else if (intHoje < intBanco && (intHoje <= intEncerramento))
        {
            if (intProcessamento > intEncerramento && ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal") == "Autoshop")
                RetornaErroListener(erro);
            else
                strMsg = $"[Erro 2052] Mês/Ano da Data de processamento não pode ser superior a dois meses que a data de encerramento.\r\n" +
                                          $"\r\nAltere o login para Login [{intEncerramento}] e execute a classificação em: " +
                                          "[Peças - Gerenciamento do Estoque - Planejamento - Classificação por frequência e valor] selecione as empresas e clique em [Executar].";
        }

        // strMsg is only set by the non-listener branches, so reaching this throw means one of the
        // checks failed outside the Autoshop path.
        if (!strMsg.Equals(""))
        {
            throw new BeltaroException(strMsg, new System.Diagnostics.StackTrace(true), errorCode: null);
        }
    }

    /// <summary>
    /// Never returns. It throws 423 with a token when the user holds erro.Funcao (or none is
    /// required) and may open erro.Menu for that empresa and revenda; otherwise it throws 412 with
    /// the same message.
    /// </summary>
    public void RetornaErroListener(ErroListenerResponse erro)
    {
        var funcao = new FuncoesGerais();
        int idUsuario = erro.Login.Usuario.CodigoUsuario.ToInt();
        if (erro.Funcao == null || funcao.PermissaoFuncao(idUsuario, erro.Funcao.Value))
        {
            if (funcao.PermissaoMenu(erro.Menu.ToInt(), erro.Empresa, erro.Revenda, idUsuario))
            {
                ResponseErrorLocked errorBLokedResponse = new ResponseErrorLocked
                {
                    Message = erro.MensagemErro,
                    Metadata = new ResponseErrorListener()
                    {
                        Empresa = erro.Empresa,
                        Revenda = erro.Revenda,
                        Usuario = idUsuario,
                        Login = erro.Login.Usuario.Login,
                        OrigemMenu = ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal") == "Autoshop" ? null : ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal"),
                        Menu = erro.Menu,
                        PortaListener = new UsuariosModulo().ObterPortaListener(erro.Login.Usuario.CodigoUsuario.ToInt()),
                        DataProcessamento = erro.DataProcessamento ?? DateTime.Now.Date,
                        Token = GeraTokenLogin(
                        new DadosTokenLoginModel
                        {
                            CodigoUsuario = erro.Login.Usuario.CodigoUsuario.ToInt(),
                            Empresa = erro.Empresa,
                            Revenda = erro.Revenda,
                            Grupo = erro.Login.Usuario.CodigoGrupo,
                            IdSessaoAtiva = erro.Login.Usuario.IdSessaoAtiva,
                            NomeUsuario = erro.Login.Usuario.NomeUsuario,
                            UserName = erro.Login.Usuario.Login,
                            ModulosContratados = new List<string>()
                        }, erro.LoginToken),
                    }
                };
                throw new BeltaroException(errorBLokedResponse.Message, statusCode: 423, source: errorBLokedResponse);
            }

        }
        throw new BeltaroException(erro.MensagemErro, new System.Diagnostics.StackTrace(true), errorCode: 412);

    }

    /// <summary>
    /// Group 0 means administrator. A missing user maps to -1 and so returns false.
    /// </summary>
    public bool UsuarioAdministradorApollo(int Usuario)
    {
        var sqlGrupo = $"select A.GRUPO \n" +
                              "from GER_USUARIO A\n" +
                             $"where A.USUARIO = {Usuario}";
        return (DbContext.ObterScalar<int?>(sqlGrupo) ?? -1) == 0;
    }

    /// <summary>
    /// Receives the license query through its column aliases (Cnpj, Chave, NumeroLicenca);
    /// NomeEmpresa has no matching property.
    /// </summary>
    private class DadosChave
    {
        public string Cnpj { get; set; }
        public string Chave { get; set; }
        public int NumeroLicenca { get; set; }
    }

    #endregion
}
