/*
 * Reads and writes user data in GER_USUARIO and in its per-company and per-revenda tables: revenda
 * and romaneio settings, the default revenda, token columns, status, uniqueness checks for CPF and
 * functional identity, the signature image and menu access. The two upsert methods first look up
 * the row by (empresa, revenda, usuario) with ObterUsuarioRevenda or ObterUsuarioRomaneio, then
 * choose an INSERT or an UPDATE and run it on a Conexao transaction, using the model object as the
 * parameter source. Some queries go through Conexao.GetInstance() and others through DbContext
 * with named parameters, and many embed integer arguments straight into the SQL text. CopiaMenus
 * checks its input, then runs a per-user copy for each id in a comma-separated list.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO;
using MelveLin.Infra;
using MelveLin.Utils.Extensions;
using System.Linq;
using MelveLin.ExceptionManager;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using System.Text.RegularExpressions;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : BaseModulo
    {
        #region UsuarioRevenda/Romaneio
        /// <summary>
        /// Upserts the GER_USUARIO_REVENDA row keyed by (Empresa, Revenda, Usuario). The model's
        /// property names must match the :placeholders in both statements, because the model is
        /// handed to Execute as the parameter source.
        /// </summary>
        public void AtualizarUsuarioRevenda(AtualizarUsuarioRevendaRequest request)
        {
            Conexao banco = new Conexao();
            // The transaction is opened on this local Conexao before the lookup, and the write is
            // executed through the same object.
            banco.IniciaTransacao();

            try
            {
                string comandoSql;

                // A null result means no row exists for the key, which selects the INSERT branch.
                // Any other result selects the UPDATE.
                var usuarioRevenda = ObterUsuarioRevenda(request.Empresa, request.Revenda, request.Usuario);

                if (usuarioRevenda == null)
                {
                    usuarioRevenda = new GerUsuarioRevenda
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Usuario = request.Usuario,
                        Padrao = request.Padrao,
                        Impressora = request.Impressora,
                        Caixa = request.Caixa,
                        NotificacaoPeca = request.NotificacaoPeca,
                        Expedicao = request.Expedicao,
                        ImpressoraDllOs = request.ImpressoraDllOs,
                        ImpressoraDllOrcamento = request.ImpressoraDllOrcamento,
                        DirProgramaImpressaoDll = request.DirProgramaImpressaoDll,
                        ImpressoraEspecialRomaneio = request.ImpressoraEspecialRomaneio,
                        VisualizarVendedores = request.VisualizarVendedores,
                        ImpressoraSeparacaoPecas = request.ImpressoraSeparacaoPecas
                    };

                    comandoSql = @"INSERT INTO GER_USUARIO_REVENDA(EMPRESA, REVENDA, USUARIO, PADRAO, IMPRESSORA, CAIXA, NOTIFICACAO_PECA, EXPEDICAO, IMPRESSORA_DLL_OS, IMPRESSORA_DLL_ORCAMENTO, DIR_PROGRAMA_IMPRESSAO_DLL, IMPRESSORA_ESPECIAL_ROMANEIO, VISUALIZAR_VENDEDORES, IMPRESSORA_SEPARACAO_PECAS) VALUES(:Empresa, :Revenda, :Usuario, :Padrao, :Impressora, :Caixa, :NotificacaoPeca, :Expedicao, :ImpressoraDllOs, :ImpressoraDllOrcamento, :DirProgramaImpressaoDll, :ImpressoraEspecialRomaneio, :VisualizarVendedores, :ImpressoraSeparacaoPecas)";
                }
                else
                {
                    // The three key fields are copied back from the request. They equal the lookup
                    // keys, so the UPDATE's WHERE clause targets the row that was found.
                    usuarioRevenda.Empresa = request.Empresa;
                    usuarioRevenda.Revenda = request.Revenda;
                    usuarioRevenda.Usuario = request.Usuario;
                    usuarioRevenda.Padrao = request.Padrao;
                    usuarioRevenda.Impressora = request.Impressora;
                    usuarioRevenda.Caixa = request.Caixa;
                    usuarioRevenda.NotificacaoPeca = request.NotificacaoPeca;
                    usuarioRevenda.Expedicao = request.Expedicao;
                    usuarioRevenda.ImpressoraDllOs = request.ImpressoraDllOs;
                    usuarioRevenda.ImpressoraDllOrcamento = request.ImpressoraDllOrcamento;
                    usuarioRevenda.DirProgramaImpressaoDll = request.DirProgramaImpressaoDll;
                    usuarioRevenda.ImpressoraEspecialRomaneio = request.ImpressoraEspecialRomaneio;
                    usuarioRevenda.VisualizarVendedores = request.VisualizarVendedores;
                    usuarioRevenda.ImpressoraSeparacaoPecas = request.ImpressoraSeparacaoPecas;

                    comandoSql = @"UPDATE GER_USUARIO_REVENDA SET PADRAO=:Padrao, IMPRESSORA=:Impressora, CAIXA=:Caixa, NOTIFICACAO_PECA=:NotificacaoPeca, EXPEDICAO=:Expedicao, IMPRESSORA_DLL_OS=:ImpressoraDllOs, IMPRESSORA_DLL_ORCAMENTO=:ImpressoraDllOrcamento, DIR_PROGRAMA_IMPRESSAO_DLL=:DirProgramaImpressaoDll, IMPRESSORA_ESPECIAL_ROMANEIO=:ImpressoraEspecialRomaneio, VISUALIZAR_VENDEDORES=:VisualizarVendedores, IMPRESSORA_SEPARACAO_PECAS=:ImpressoraSeparacaoPecas WHERE EMPRESA=:Empresa AND REVENDA=:Revenda AND USUARIO=:Usuario";
                }

                // Only one statement runs, either the INSERT or the UPDATE, with values bound from
                // the populated model.
                banco.Execute(comandoSql, usuarioRevenda);

            }
            catch (Exception)
            {
                // Any failure in the lookup or the write rolls back, then rethrows the original
                // exception with its stack intact.
                banco.FazRollback();
                throw;
            }
            finally
            {
                // This sits in finally, so it is reached on every exit from the try block.
                banco.FazCommit();
            }
        }

        /// <summary>
        /// Returns the user's row marked PADRAO = 'S'. The WHERE clause filters only on USUARIO and
        /// PADRAO.
        /// </summary>
        public GerUsuarioRevenda GetRevendaPadrao(int empresa, int usuario)
        {
            try
            {
                string Query = @$"select * from GER_USUARIO_REVENDA
                                            where
                                             USUARIO = {usuario} and
                                             PADRAO = 'S'";

                return Conexao.GetInstance().Obter<GerUsuarioRevenda>(Query, true);
            }
            catch (Exception e)
            {
                // The whole exception, including its ToString text, is folded into the new
                // message, so callers only see a plain Exception.
                throw new Exception("DefinirMensagemLida - Erro ao executar comando SQL: " + e);
            }
        }

        /// <summary>
        /// Makes (empresa, revenda) the user's default revenda. It first sets PADRAO = 'N' on every
        /// row for the user, then inserts or updates the chosen row with 'S'. Clearing first means
        /// at most this one row keeps 'S' once both statements succeed.
        /// </summary>
        public void DefineRevendaPadrao(int empresa, int revenda, string usuario)
        {
            try
            {
                // usuario must parse as an int. For example " 42" parses under the default integer
                // style and is rewritten as "42", while "4a" raises ArgumentException, which the
                // catch below wraps in a plain Exception.
                if (!int.TryParse(usuario, out int idUsuario))
                    throw new ArgumentException("Usuário inválido.", nameof(usuario));
                usuario = idUsuario.ToString();

                string Query = @"update GER_USUARIO_REVENDA set
                                             PADRAO = 'N'
                                            where
                                             USUARIO = " + usuario;

                // This clear must run before the insert or update below, otherwise a row marked
                // 'S' earlier would survive beside the new default.
                Conexao.GetInstance().ManipulasiData(Query);

                string queryConsulta = $@"Select Empresa from GER_USUARIO_REVENDA where 
                                                EMPRESA = {empresa} and
                                                REVENDA = {revenda}and
                                                USUARIO = {usuario}";

                // Zero rows means the user has no entry for this empresa and revenda yet, so a new
                // row is inserted. Any row found is switched to PADRAO = 'S'.
                if (Conexao.GetInstance().GetData(queryConsulta).Tables[0].Rows.Count == 0)
                {
                    // A new row starts as the default, with NOTIFICACAO_PECA and
                    // VISUALIZAR_VENDEDORES set to 'N'. The other columns are left for the
                    // database to fill.
                    Query = @$"insert into GER_USUARIO_REVENDA
                                     (EMPRESA, REVENDA, USUARIO, PADRAO, NOTIFICACAO_PECA, VISUALIZAR_VENDEDORES)
                                    values
                                     ({empresa}, {revenda}, {usuario}, 'S', 'N', 'N')";
                }
                else
                {
                   Query = @$"update GER_USUARIO_REVENDA set
                                             PADRAO = 'S'
                                            where
                                             EMPRESA = {empresa} and
                                             REVENDA = {revenda} and
                                             USUARIO = {usuario}";
                }


                Conexao.GetInstance().ManipulasiData(Query);
            }
            catch (Exception e)
            {
                throw new Exception("DefinirMensagemLida - Erro ao executar comando SQL: " + e);
            }
        }

        /// <summary>
        /// Upserts the GER_USUARIO_ROMANEIO row keyed by (Empresa, Revenda, Usuario), carrying only
        /// the two romaneio flags. It has the same transaction, rollback and commit structure as
        /// AtualizarUsuarioRevenda.
        /// </summary>
        public void AtualizarUsuarioRomaneio(AtualizarUsuarioRomaneioRequest request)
        {
            Conexao banco = new Conexao();
            banco.IniciaTransacao();

            try
            {
                string comandoSql;

                var usuarioRomaneio = ObterUsuarioRomaneio(request.Empresa, request.Revenda, request.Usuario);

                if (usuarioRomaneio == null)
                {
                    usuarioRomaneio = new GerUsuarioRomaneio
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Usuario = request.Usuario,
                        RomaneioFerramenta = request.RomaneioFerramenta,
                        RomaneioPecas = request.RomaneioPecas
                    };

                    comandoSql = @"INSERT INTO GER_USUARIO_ROMANEIO (EMPRESA, REVENDA, USUARIO, ROMANEIO_FERRAMENTA, ROMANEIO_PECAS) VALUES(:Empresa, :Revenda, :Usuario, :RomaneioFerramenta, :RomaneioPecas)";
                }
                else
                {
                    // Only the two flags are overwritten. The key fields keep the values returned
                    // by the lookup, and the UPDATE's WHERE clause binds to them.
                    usuarioRomaneio.RomaneioFerramenta = request.RomaneioFerramenta;
                    usuarioRomaneio.RomaneioPecas = request.RomaneioPecas;

                    comandoSql = @"UPDATE GER_USUARIO_ROMANEIO SET ROMANEIO_FERRAMENTA=:RomaneioFerramenta, ROMANEIO_PECAS=:RomaneioPecas WHERE EMPRESA=:Empresa AND REVENDA=:Revenda AND USUARIO=:Usuario";
                }

                banco.Execute(comandoSql, usuarioRomaneio);

            }
            catch (Exception)
            {
                banco.FazRollback();
                throw;
            }
            finally
            {
                banco.FazCommit();
            }
        }

        /// <summary>
        /// Each column alias equals a GerUsuarioRevenda property name, which is how the row maps
        /// onto the model. AtualizarUsuarioRevenda relies on a null return here to decide to
        /// INSERT.
        /// </summary>
        public GerUsuarioRevenda ObterUsuarioRevenda(int empresa, int revenda, int usuario)
        {
            string query = "SELECT EMPRESA Empresa, REVENDA Revenda, USUARIO Usuario, PADRAO Padrao, IMPRESSORA Impressora, CAIXA Caixa, NOTIFICACAO_PECA NotificacaoPeca, " +
                           "EXPEDICAO Expedicao, IMPRESSORA_DLL_OS ImpressoraDllOs, IMPRESSORA_DLL_ORCAMENTO ImpressoraDllOrcamento, DIR_PROGRAMA_IMPRESSAO_DLL DirProgramaImpressaoDll, " +
                           "IMPRESSORA_ESPECIAL_ROMANEIO ImpressoraEspecialRomaneio, VISUALIZAR_VENDEDORES VisualizarVendedores, IMPRESSORA_SEPARACAO_PECAS ImpressoraSeparacaoPecas " +
                           "FROM GER_USUARIO_REVENDA GUR " +
                           $"WHERE GUR.EMPRESA = {empresa} AND GUR.REVENDA = {revenda} AND GUR.USUARIO = {usuario}";

            return Conexao.GetInstance().Obter<GerUsuarioRevenda>(query, false);
        }

        /// <summary>
        /// Aliases map the columns onto GerUsuarioRomaneio. AtualizarUsuarioRomaneio treats a null
        /// return as "insert a new row".
        /// </summary>
        public GerUsuarioRomaneio ObterUsuarioRomaneio(int empresa, int revenda, int usuario)
        {
            string query = "SELECT EMPRESA Empresa, REVENDA Revenda, USUARIO Usuario, ROMANEIO_FERRAMENTA RomaneioFerramenta, ROMANEIO_PECAS RomaneioPecas FROM GER_USUARIO_ROMANEIO GUR WHERE " +
                           $"GUR.EMPRESA = {empresa} AND GUR.REVENDA = {revenda} AND GUR.USUARIO = {usuario}";

            return Conexao.GetInstance().Obter<GerUsuarioRomaneio>(query, false);
        }
        #endregion

        /// <summary>
        /// Faz obter usuario nome.
        /// </summary>
        /// <returns>Dataste.</returns>
        public DataSet ObterUsuarioNome()
        {
            // Returns NOME and USUARIO from GER_USUARIO, limited by the condition USUARIO > -1.
            string[] Campos = { "NOME", "USUARIO" };

            return funcoesGerais.BuscaParametros(Campos, "GER_USUARIO", new string[] { " USUARIO > -1 " });
        }

        /// <summary>
        /// Builds a selection component over GER_USUARIO. It shows code and name, keys on the
        /// numeric USUARIO, and is ordered by USUARIO. status turns on multiple choice, and the
        /// filter's Selecionados presets the chosen entries.
        /// </summary>
        public static SelRegistro SelRegistroUsuario(UsuariosModulo pFiltro, bool status = false)
        {
            
            SelRegistro SelReg = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = @"SELECT USUARIO, NOME 
                                         FROM GER_USUARIO 
                                         WHERE USUARIO > -1 order by USUARIO",
                Colunas = new string[2] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = status,
                fSelecionados = pFiltro.Selecionados
            };
            // execute() is called before returning, so the caller gets the component after its
            // command has run.
            SelReg.execute();
            return SelReg;
        }

        /// <summary>
        /// Verifica se o Token do Usuário está ativo
        /// </summary>
        public bool TokenUsuarioAtivo(int Usuario)
        {
            try
            {
                // Counts the user's rows whose token expiry is later than the current time.
                // DataHoraPSql renders DateTime.Now as a literal for the configured database. For
                // example, an expiry one hour ahead gives a count of 1 and true, while an expiry
                // yesterday or a NULL expiry gives 0 and false.
                return (int.Parse(Conexao.GetInstance().GetData($"select count(0) from GER_USUARIO Where USUARIO = {Usuario} and DTA_EXPIRACAO_TOKEN_UCAR > {CNPUtils.DataHoraPSql(DateTime.Now, Conexao.BancoDados())}").Tables[0].Rows[0][0].ToString())) > 0;
            }
            catch (Exception error)
            {
                // Only error.Message is kept, so the inner stack trace is not passed on.
                throw new Exception($"Falha ao verificar se o Token do Usuário está ativo GER_USUARIO. " + error.Message);
            }
        }

        /// <summary>
        /// Busca o Token do Usuário.
        /// </summary>
        public string ObterUsuarioToken(int Usuario)
        {
            try
            {
                // If no row matches, Rows[0] throws and the catch rewraps the error. A NULL column
                // becomes an empty string, because DBNull.ToString() returns "".
                return Conexao.GetInstance().GetData($"select TOKEN_UCAR_SELROZO from GER_USUARIO Where USUARIO = {Usuario}").Tables[0].Rows[0][0].ToString();
            }
            catch (Exception error)
            {
                throw new Exception($"Falha ao buscar o Token do Usuário GER_USUARIO. " + error.Message);
            }
        }

        /// <summary>
        /// Busca dados do Usuário Atualizar o Token do Usuário.
        /// </summary>
        public DadosUsuarioToken ObterDadosUsuarioToken(int Usuario)
        {
            try
            {
                // The aliases UserName, UserEmail and UserDocument map the columns onto the
                // DadosUsuarioToken properties.
                return Conexao.GetInstance().Obter<DadosUsuarioToken>($"select NOME as UserName, EMAIL as UserEmail, CPF as UserDocument from GER_USUARIO Where USUARIO = {Usuario}", false);
            }
            catch (Exception error)
            {
                throw new Exception($"Falha ao buscar os dados do Token do Usuário GER_USUARIO. " + error.Message);
            }
        }

        /// <summary>
        /// Atualizar o Token do Usuário.
        /// </summary>
        public void AtualizarDadosUsuarioToken(int Usuario, DadosTokenUsuario DadosToken)
        {

            try
            {
                // The two dates are embedded as database-specific literals through DataHoraPSql,
                // while the token is bound through :Token.
                string queryUpdate = $@" update GER_USUARIO
                                       set TOKEN_UCAR_SELROZO = :Token,
                                           DTA_GERACAO_TOKEN_UCAR = {CNPUtils.DataHoraPSql(DadosToken.CreationDate, Conexao.BancoDados())},
                                           DTA_EXPIRACAO_TOKEN_UCAR = {CNPUtils.DataHoraPSql(DadosToken.ExpirationDate, Conexao.BancoDados())}
                                     where USUARIO = {Usuario}";

                // A null token is stored as an empty string rather than NULL.
                DbContext.Execute(queryUpdate, new { Token = DadosToken.Token ?? string.Empty });
            }
            catch (Exception error)
            {
                throw new Exception($"Falha ao atualizar os dados de Token do Usuário GER_USUARIO. " + error.Message);
            }
        }
            /// <summary>
            /// Reads the status inside the caller's transaction, so it sees uncommitted changes
            /// made on that transaction.
            /// </summary>
            public string ObterStatusUsuario(int usuario, IDbTransaction transacao)
        {
            string comandSql = $"select STATUS from GER_USUARIO where USUARIO = {usuario}";
            return DbContext.ObterScalar<string>(comandSql, transaction: transacao);
        }

        /// <summary>
        /// Binds status as a parameter and returns every matching user with its STATUS value.
        /// </summary>
        public List<UsuarioStatusModel> ObterUsuariosPorStatus(string status)
        {
            string comandSql = "select USUARIO, STATUS from GER_USUARIO where STATUS = :status ";
            return DbContext.ObterLista<UsuarioStatusModel>(comandSql, new { status }, null, true);
        }

        /// <summary>
        /// Reads STATUS outside any transaction, through the shared Conexao instance.
        /// </summary>
        public string ObterStatusUsuario(int Usuario)
        {
            string query = $"select STATUS from GER_USUARIO where USUARIO = {Usuario}";
            return Conexao.GetInstance().GetScalar<string>(query, null);
        }
        /// <summary>
        /// Returns true only when STATUS is exactly "U". A NULL status, another value or a
        /// different letter case all give false.
        /// </summary>
        public bool UsuarioComum(int Usuario)
        {
            return ObterStatusUsuario(Usuario) == "U";
        }

        /// <summary>
        /// Throws if any other active user (ATIVO = 'S') already has this CODIGO_FUNCIONAL. Leaving
        /// out the user's own id lets an existing user be saved again with the same value.
        /// </summary>
        public void ValidaUsuarioIdentFuncional(int usuario, long codFuncional)
        {
            try
            {

                string spQuery = $"select USUARIO from GER_USUARIO where CODIGO_FUNCIONAL = {codFuncional} and USUARIO != {usuario} and ATIVO = 'S'";
                List<usuarioGeralModels> retSP = Conexao.GetInstance().ObterLista<usuarioGeralModels>(spQuery,true);
                if (retSP.Any())
                {
                    // The message names only the first conflicting user, even when several match.
                    throw new Exception($"Usuário {retSP.First().usuario} está ativo e não é permitido usar a mesma Identidade funcional.");
                }
            }
            catch (Exception fail)
            {
                // The catch rethrows with only the message, which turns the exception into a plain
                // Exception and drops its original type and stack.
                throw new Exception(fail.Message);
            }

        }

        /// <summary>
        /// Rejects a CPF that any other active user already has, and then rejects one that fails
        /// CNPUtils.CPFValido. When both problems apply, the duplicate message is the one reported,
        /// because that check runs first.
        /// </summary>
        public void ValidaUsuarioCPF(int usuario, long cpf)
        {
            try
            {
                string spQuery = $"select USUARIO from GER_USUARIO where CPF = {cpf} and USUARIO != {usuario}  and ATIVO = 'S'";
                List<usuarioGeralModels> retSP = Conexao.GetInstance().ObterLista<usuarioGeralModels>(spQuery, true);

                if (retSP.Any())
                {
                    throw new Exception($"Usuário {retSP.First().usuario} está ativo e não é permitido usar o mesmo CPF.");
                }

                if (!CNPUtils.CPFValido(cpf.ToString())) 
                {
                    throw new Exception($"CPF informado não é válido.");
                }
            }
            catch (Exception fail)
            {
                throw new Exception(fail.Message);
            }

        }

        /// <summary>
        /// coluna is a comma-separated list of column names. Each trimmed item must start with a
        /// letter or underscore and then contain only letters, digits, '_', '$', '#' or '.'. For
        /// example "NOME, EMAIL" passes, while "NOME AS X" fails because of the spaces and "1X"
        /// fails because of its first character.
        /// </summary>
        public static DataSet BuscaColunaUsuario(int idUsuario, string coluna)
        {
            try
            {
                // A null, empty or blank coluna is rejected too. The ArgumentException is caught
                // below and wrapped, so callers receive a plain Exception.
                if (string.IsNullOrWhiteSpace(coluna) ||
                    !coluna.Split(',').All(c => Regex.IsMatch(c.Trim(), @"^[A-Za-z_][A-Za-z0-9_$#.]*$")))
                    throw new ArgumentException("Coluna inválida.", nameof(coluna));

                string Query = $@"select {coluna} from GER_USUARIO where USUARIO = {idUsuario}";
                return Conexao.GetInstance().GetData(Query);
            }
            catch (Exception e)
            {
                throw new Exception("BuscaUsuario - Erro ao executar comando SQL: " + e);
            }
        }

        /// <summary>
        /// Retorna booleano para indicar se o usuário possui a função informada.
        /// </summary>
        /// <param name="Usuario">Usuarioid.</param>
        /// <param name="Funcao">Função.</param>
        /// <returns>bool</returns>
        public static bool getObterUsuarioPossuiFuncao(int Usuario, int Funcao)
        {

            // User 0 is treated as having every function, and no query is run for it.
            if (Usuario == 0)
                return true;


            // The result is true as soon as at least one ger_funcao_usuario row exists for the
            // user and function pair.
            string query = "Select funcao from ger_funcao_usuario where usuario = " + Usuario.ToString() + "   and funcao = " + Funcao.ToString();

            var dataset = Conexao.GetInstance().GetData(query);

            return dataset.Tables[0].Rows.Count > 0;

        }

        /// <summary>
        /// Builds the WHERE clause from whichever filters are present. The four conditions exclude
        /// each other, so exactly one branch adds a clause. Both parameters are always bound, even
        /// when the text does not use them.
        /// </summary>
        public List<BuscaUsuario> GetUsuarioLoginUsuarios(string nome = null, string login = null)
        {
            string comandSql = 
                "select USUARIO as Usuario, LOGIN as Login, NOME as Nome from GER_USUARIO ";
            if (string.IsNullOrEmpty(nome) && string.IsNullOrEmpty(login))
            {
                // With no filters, every user with USUARIO >= 0 is returned.
                comandSql += " where USUARIO >= 0 ";
            }

            if (!string.IsNullOrEmpty(nome) && !string.IsNullOrEmpty(login))
            {
                // Filter values are upper-cased before binding and compared with '='. For example
                // nome = "ana" matches only a stored NOME of exactly "ANA".
                nome = nome.ToUpper();
                login = login.ToUpper();

                comandSql += " where NOME = :nome and LOGIN = :login ";
            }

            if (!string.IsNullOrEmpty(nome) && string.IsNullOrEmpty(login))
            {
                nome = nome.ToUpper();
                comandSql += " where NOME = :nome ";
            }

            if (string.IsNullOrEmpty(nome) && !string.IsNullOrEmpty(login))
            {
                login = login.ToUpper();
                comandSql += " where LOGIN = :login ";
            }
            // Whichever branch ran, results are sorted by NOME.
            comandSql += " order by NOME ";

            return DbContext.ObterLista<BuscaUsuario>(comandSql, new { nome, login }, null, true);
        }

        /// <summary>
        /// Returns CAIXA for the user, empresa and revenda, read as a nullable int.
        /// </summary>
        public int? BuscaCaixaUsuarioRevenda(int empresa, int revenda, int usuario)
        {
            string strQuery = $"Select CAIXA from GER_USUARIO_REVENDA ppb " +
                              $" WHERE EMPRESA = {empresa}" +
                              $" AND REVENDA = {revenda}" +
                              $" AND USUARIO = {usuario}";
            return Conexao.GetInstance().GetScalar<int?>(strQuery, typeof(int));
        }

        /// <summary>
        /// Obtém a assinatura de um usuário.
        /// </summary>
        /// <param name="idUsuario"></param>
        /// <returns>Retorna a assinatura do usuário em base64.</returns>
        public string ObtemAssinaturaUsuario(int idUsuario)
        {
            // Negative ids are rejected with status 412, while 0 is accepted.
            if (idUsuario < 0)
                throw new BeltaroException("O identificador do usuário deve ser um valor numérico não negativo.", statusCode: 412);

            string comandSql = "select ASSINATURA from GER_USUARIO where USUARIO = :IdUsuario";
            // A NULL or missing ASSINATURA yields an empty string. Otherwise the stored bytes are
            // returned base64-encoded.
            byte[] blob = DbContext.Obter<byte[]>(comandSql, new { IdUsuario = idUsuario });

            if (blob != null)
                return Convert.ToBase64String(blob);

            return string.Empty;
        }

        /// <summary>
        /// Faz atualização da assinatura de um usuário.
        /// </summary>
        /// <param name="idUsuario"></param>
        /// <param name="assinatura">Assinatura do usuário em base64.</param>
        public void AlteraAssinaturaUsuario(int idUsuario, string assinatura)
        {
            // The same non-negative id rule applies here as in ObtemAssinaturaUsuario.
            if (idUsuario < 0)
                throw new BeltaroException("O identificador do usuário deve ser um valor numérico não negativo.", statusCode: 412);

            // null is rejected, but an empty string is allowed. It leaves blob null, so the UPDATE
            // clears ASSINATURA.
            if (assinatura == null)
                throw new BeltaroException("A argumento passado está vazio ou nulo.", statusCode: 412);

            byte[] blob = null;

            if (assinatura.Length > 0)
            {
                // Text that is not valid base64 raises FormatException here, which the
                // ArgumentException handler below does not catch.
                blob = Convert.FromBase64String(assinatura);

                using MemoryStream ms = new(blob);
                try
                {
                    // The bytes are decoded as an image only to check the format. The original
                    // bytes, not a re-encoded copy, are what get stored. Only JPEG, GIF and BMP
                    // pass, so a PNG, for example, is refused with 412.
                    ImageFormat formatoImagem = Image.FromStream(ms).RawFormat;
                    if (!formatoImagem.Equals(ImageFormat.Jpeg) &&
                        !formatoImagem.Equals(ImageFormat.Gif) &&
                        !formatoImagem.Equals(ImageFormat.Bmp))
                        throw new BeltaroException("O formato da imagem é inválido. Os formatos aceitos são: Jpeg, Gif e Bmp.", statusCode: 412);
                }
                catch (ArgumentException ex)
                {
                    // Image.FromStream throws ArgumentException for data it cannot read as an
                    // image, and that case is reported here as a 412 error.
                    throw new BeltaroException("O argumento passado não é uma imagem válida.", ex.Message, statusCode: 412, source: null);
                }
            }

            // Runs only after the checks pass, or when the input was empty and blob is still null.
            string comandSql = "update GER_USUARIO set ASSINATURA = :Blob where USUARIO = :IdUsuario";
            DbContext.Execute(comandSql, new { Blob = blob, IdUsuario = idUsuario });
        }


        /// <summary>
        /// Retorna menus de um usuario.
        /// </summary>
        /// <param name="idUsuario"></param>
        public UsuarioMenusModel ObtemMenusUsuario(int idUsuario)
        {
            // Builds the user's menu view from two queries: the menu rows joined to GER_MENU for
            // their descriptions, then the user's LOGIN and NOME.
            if (idUsuario < 0)
                throw new BeltaroException("O identificador do usuário deve ser um valor numérico não negativo.", statusCode: 412);

            string comandSql = @"select GUM.EMPRESA, GUM.REVENDA, GUM.MENU, GME.DES_MENU from GER_USUARIO_MENU GUM 
                                inner join GER_MENU GME  on (GUM.MENU = GME.MENU)
                                where GUM.USUARIO = :IdUsuario";

            // The result holds one entry per GER_USUARIO_MENU row for the user, with EMPRESA,
            // REVENDA, MENU and DES_MENU.
            var menus = DbContext.ObterLista<MenuModel>(comandSql, new { IdUsuario = idUsuario });

            string comandSqlInfo = "select LOGIN, NOME from GER_USUARIO where USUARIO = :IdUsuario";

            var info = DbContext.Obter<UsuarioInfoModel>(comandSqlInfo, new { IdUsuario = idUsuario });
            // The id is set from the argument because the info query does not select USUARIO.
            info.Usuario = idUsuario;

            // DisplayId combines login and name. For example, LOGIN "ADM" and NOME "ADMIN" give
            // "[ADM - ADMIN]".
            return new UsuarioMenusModel
            {
                DisplayId = $"[{info.Login} - {info.Nome}]",
                Info = info,
                Menus = menus
            };
        }

        /// <summary>
        /// Remove acesso do usuário ao menu.
        /// </summary>
        /// <param name="usuario"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="menu"></param>
        public void RemoveMenuUsuario(int usuario, int empresa, int revenda, int menu)
        {
            // Deletes only the row matching all four keys: empresa, revenda, user and menu.
            string comandSql = @"delete from GER_USUARIO_MENU 
                            where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and USUARIO = :Usuario
                            and MENU = :Menu";

            DbContext.Execute(comandSql, new { empresa, revenda, usuario, menu });
        }

        /// <summary>
        /// Adiciona acesso do usuário ao menu.
        /// </summary>
        /// <param name="usuario"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="menu"></param>
        public void AdicionaMenuUsuario(int usuario, int empresa, int revenda, int menu)
        {
            // Grants the menu for one empresa and revenda, always with PRIVILEGIO 'T'.
            string comandSql = @"insert into  GER_USUARIO_MENU (EMPRESA, REVENDA, USUARIO, MENU, PRIVILEGIO)
                            values (:Empresa, :Revenda, :Usuario, :Menu, :Privilegio)";

            DbContext.Execute(comandSql, new { empresa, revenda, usuario, menu, privilegio = 'T' });
        }

        /// <summary>
        /// Retorna os menus dos usuários.
        /// </summary>
        /// <returns>Retorna uma lista de modelos do menu dos usuários.</returns>
        public List<CopiaMenuModel> ObtemMenusUsuarios()
        {
            // Lists active users with USUARIO > 0, ordered by LOGIN. REVENDAPADRAO is the smallest
            // "empresa.revenda" text among the user's PADRAO = 'S' rows, or NULL when there is
            // none. Because min compares strings, "10.1" sorts before "2.1".
            string comandSql = @"select NOME, USUARIO, LOGIN, 
                                (select min(concat(cast(GUR.EMPRESA as varchar), '.', cast(GUR.REVENDA as varchar)))
                                    from GER_USUARIO_REVENDA GUR
                                    where GUR.USUARIO = GUS.USUARIO and GUR.PADRAO = 'S')
                                    as REVENDAPADRAO
                             from GER_USUARIO GUS where USUARIO > 0 and ATIVO = 'S' order by LOGIN";

            return DbContext.ObterLista<CopiaMenuModel>(comandSql);
        }

        /// <summary>
        /// Copia os menus para os usuários selecionados.
        /// </summary>
        /// <param name="idUsuarioOrigem"></param>
        /// <param name="informacao"></param>
        public void CopiaMenus(int idUsuarioOrigem, CopiaMenusUsuarios informacao)
        {
            // Both checks run before any copying, so an empty selection fails with 412 and nothing
            // is written.
            if (string.IsNullOrEmpty(informacao.EmpresaRevenda))
                throw new BeltaroException("É necessário selecionar a(s) Empresa(s) e Revenda(s) do usuário!", "", statusCode: 412, source: null);

            if (string.IsNullOrEmpty(informacao.CodUsuario))
                throw new BeltaroException("Nenhum usuário selecionado", "", statusCode: 412, source: null);

            // CodUsuario is split on commas. For example "5,8" gives two targets, each converted
            // with ToInt.
            var usuarios = informacao.CodUsuario.Split(',');
            foreach (var usuario in usuarios)
            {
                // Targets are processed one after another, so an exception stops the loop after
                // earlier targets have already been copied.
                CopiaMenus(idUsuarioOrigem, usuario.ToInt(), informacao.RevendaPadrao, informacao.EmpresaRevenda, informacao.SobrescreverMenu, informacao.CopiarFuncoes, informacao.PerguntaUsuarioSemRevendaPadrao);
                // Configurations are copied only when CopiarConfiguracoes is set, and then after
                // that target's menus.
                if (informacao.CopiarConfiguracoes)
                    CopiaConfiguracoes(idUsuarioOrigem, usuario.ToInt());
            }
        }
    }
}
