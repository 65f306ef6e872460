/*
 * Reads and updates user records in GER_USUARIO and related tables, and builds the SQL and
 * selection-dialog settings that other screens use to pick users, groups, revendas and approvers.
 * Most methods build a SQL string and pass it to Conexao.GetInstance() or the inherited DbContext,
 * which map rows to models by column alias. Changing a password takes several steps: check menu
 * permission, read security parameters, check strength and history, read the stored row, write the
 * new hash, and only then record the previous hash in history. Some queries are shared: the
 * approver query serves both the paginated search and its selection dialog, and the
 * company/revenda query serves the list, existence and dialog methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Linq;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.Utils.Model;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : BaseModulo
    {
        /// <summary>
        /// Returns the NOME column of the single row whose USUARIO matches; the integer id is
        /// interpolated directly into the statement.
        /// </summary>
        public static string BuscaNomeDoUsuario(int usuario)
        {
            string SQL = $"SELECT NOME FROM GER_USUARIO WHERE USUARIO = {usuario}";
            return Conexao.GetInstance().GetScalar<string>(SQL);
        }

        /// <summary>
        /// Returns a DataSet whose first table has the USUARIO and SENHA columns; TrocaSenhaUsuario
        /// reads both from row 0, so these column names must stay as they are.
        /// </summary>
        public DataSet BuscaUsuario(int idUsuario)
        {
            try
            {
                string SQL = "select USUARIO, SENHA from GER_USUARIO where USUARIO = " + idUsuario.ToString();
                return Conexao.GetInstance().GetData(SQL);
            }
            catch (Exception e)
            {
                // The original exception's text is concatenated into the new message, so callers
                // see both this method name and the underlying database error.
                throw new Exception("BuscaUsuario - Erro ao executar comando SQL: " + e);
            }
        }

        public List<UsuarioLoginModel> RetornaListaUsuarioLogin()
        {
            // Ordered by LOGIN, so lists built from the result come out alphabetically by login
            // rather than by id.
            string SQL = " select USUARIO,LOGIN from GER_USUARIO order by LOGIN";

            return Conexao.GetInstance().ObterLista<UsuarioLoginModel>(SQL);
        }

        public UsuarioLoginModel BuscarLoginUsuario(int idUsuario)
        {
            // The Usuario and Login aliases match the property names of UsuarioLoginModel, and
            // :idUsuario is bound by name from the anonymous object on the next line.
            string SQL = "SELECT USUARIO Usuario,LOGIN Login from GER_USUARIO where USUARIO = :idUsuario";
            return DbContext.Obter<UsuarioLoginModel>(SQL, new { idUsuario });
        }

        /// <summary>
        /// Returns true whenever it finishes without throwing, including when the user row read
        /// along the way is absent and nothing is written; every rejected case surfaces as an
        /// exception with a user-facing message. A usuarioLogado of 0 skips the menu permission
        /// check entirely.
        /// </summary>
        public bool TrocaSenhaUsuario(int idUsuario, string NovaSenha, string NovaSenhaConf, int usuarioLogado, int empresa, int revenda)
        {
            // These defaults apply when the parameter query returns nothing: criterion 0 (no
            // strength check, password uppercased), history control off and a history depth of
            // zero.
            int CriterioSeguranca = 0;
            int NroSenhasUtilizadas = 0;
            string UsaControleSenhas = "N";
            bool inseriuRegistroHistorico = false;

            // Menu 15151 is the permission named in the message below; the check runs first, so a
            // caller without it never reaches the parameter read or the update.
            if(usuarioLogado != 0 && (!this.getObterPermissaoMenuUsuario(usuarioLogado, empresa, revenda, 15151)))
            {
                throw new BeltaroException("Usuario não possui acesso ao menu (15151 - Troca Senha Usuario) para alterar a senha.");
            }

            FuncoesGerais fGerais = new FuncoesGerais();
            // The parameters are always read from the GER_REVENDA row filtered by EMPRESA = 1 and
            // REVENDA = 1, not from the empresa and revenda arguments, which are used only for the
            // permission check above.
            DataSet ds = fGerais.BuscaParametros(new string[] { "CRITERIO_SEGURANCA_SENHA", "USA_CONTROLE_SENHAS", "NRO_SENHAS_UTILIZADAS", "LIMITE_SENHAS_DIGITADAS" }, "GER_REVENDA", new string[] { "EMPRESA = 1", "REVENDA = 1" });

            if (ds != null && ds.Tables.Count > 0)
            {
                // When a table is returned it must contain at least one row, since row 0 is read
                // without a row count check.
                CriterioSeguranca = ds.Tables[0].Rows[0]["CRITERIO_SEGURANCA_SENHA"].ToString().ToInt();
                UsaControleSenhas = ds.Tables[0].Rows[0]["USA_CONTROLE_SENHAS"].ToString();
                NroSenhasUtilizadas = ds.Tables[0].Rows[0]["NRO_SENHAS_UTILIZADAS"].ToString().ToInt();
            }

            if (NovaSenha.Equals(NovaSenhaConf))
            {
                // Only criteria 1 and 2 enforce a minimum ForcaDaSenha score; criterion 0 and any
                // value above 2 skip this block. Example: under criterion 2 a password scoring 1
                // throws the "Forte" message, while the same password passes under criterion 1.
                if (CriterioSeguranca >= 1)
                {
                    if (CriterioSeguranca == 1)
                    {
                        if (CNPUtils.ForcaDaSenha(NovaSenha) < 1)
                        {
                            throw new MelveLin.ExceptionManager.BeltaroException(string.Format("Nível mínimo de segurança da senha exigido deve ser igual ou superior a [{0}]", "Média"));
                        }
                    }
                    else if (CriterioSeguranca == 2)
                    {
                        if (CNPUtils.ForcaDaSenha(NovaSenha) < 2)
                        {
                            throw new MelveLin.ExceptionManager.BeltaroException(string.Format("Nível mínimo de segurança da senha exigido deve ser igual ou superior a [{0}]", "Forte"));
                        }
                    }
                }

                // The stored row is read before the update, so dSenha still holds the previous
                // hash, which the history step records afterwards.
                UsuariosModulo UModulo = new UsuariosModulo();
                DataSet dSenha = UModulo.BuscaUsuario(idUsuario);

                if (dSenha != null && dSenha.Tables.Count > 0)
                {
                    //Senha Maiuscula
                    if (CriterioSeguranca == 0)
                    {
                        // Under criterion 0 the password is uppercased before it is compared,
                        // encrypted and saved, so for example "abc" and "ABC" end up as the same
                        // stored value.
                        NovaSenha = NovaSenha.ToUpper();
                    }

                    if (UsaControleSenhas == "S")
                    {
                        // History is checked and written only when the new hash differs from the
                        // current one; re-saving the current password neither consults nor adds to
                        // the history.
                        if (dSenha.Tables[0].Rows[0]["SENHA"].ToString() != NovaSenha.Cript())
                        {
                            if (NroSenhasUtilizadas > 0)
                            {
                                // A false result from VerificaUltimasSenhas means the hash matches
                                // one of the last NroSenhasUtilizadas entries, so the change is
                                // rejected before anything is written. With a depth of 0 this
                                // check is skipped, but the history row is still written.
                                if (!new GeralUtils().VerificaUltimasSenhas(idUsuario, NroSenhasUtilizadas, NovaSenha.Cript()))
                                {
                                    throw new BeltaroException(string.Format("A nova senha não pode ser igual a uma das últimas [{0}] senhas já utilizadas.", NroSenhasUtilizadas));
                                }
                            }

                            inseriuRegistroHistorico = true;
                        }
                    }
                    
                    // Runs for every accepted change, whether or not history control is on.
                    updateTrocaSenhaUsuario(idUsuario, NovaSenha);

                    if (inseriuRegistroHistorico)
                    {
                        // Records the user id and the hash stored before the update, taken from
                        // the row read earlier; because it runs after the update, an update that
                        // throws leaves no history entry.
                        GerUsuarioHistorico ushst = new GerUsuarioHistorico();
                        ushst.GravaHistoricoSenha(dSenha.Tables[0].Rows[0]["USUARIO"].ToString().ToInt(), dSenha.Tables[0].Rows[0]["SENHA"].ToString());
                    }
                }
            }
            else
            {
                throw new MelveLin.ExceptionManager.BeltaroException("'Senha' e 'Confirma senha' devem ser iguais.");
            }

            return true;
        }

        /// <summary>
        /// Issues two separate statements: first it sets ALTERA_SENHA_PRIMEIRO_ACESSO to 'S', then
        /// it replaces SENHA, so both happen on every password change made through
        /// TrocaSenhaUsuario.
        /// </summary>
        private void updateTrocaSenhaUsuario(int idUsuario, string NovaSenha)
        {
            // Single quotes in the encrypted text are doubled so the value stays inside the SQL
            // string literal.
            string SQL = " update GER_USUARIO set SENHA = '" + NovaSenha.Cript().Replace("'", "''") + "'  where USUARIO = " + idUsuario.ToString();

            updateAlteraSenhaPrimeiroAcesso(idUsuario);
            Conexao.GetInstance().ManipulasiData(SQL);
        }

        private void updateAlteraSenhaPrimeiroAcesso(int idUsuario)
        {
            string SQL = " update GER_USUARIO set ALTERA_SENHA_PRIMEIRO_ACESSO = 'S'  where USUARIO = " + idUsuario.ToString();
            Conexao.GetInstance().ManipulasiData(SQL);
        }

        /// <summary>
        /// Exposes the same score that TrocaSenhaUsuario compares against 1 and 2, so a screen can
        /// show the strength before the change is submitted.
        /// </summary>
        public int ValidaForcaSenha(string senha)
        {
            return CNPUtils.ForcaDaSenha(senha);
        }

        /// <summary>
        /// Builds, without running, a multi-select dialog over users linked to a vendor in the
        /// filter's empresa and revenda; the key is "Vend.", the third header, and fIndice 2 points
        /// at that same zero-based position.
        /// </summary>
        public static SelRegistro SelRegistroBuscaUsuarioVendedor(UsuariosModulo pFiltro)
        {
            SelRegistro Sel = new SelRegistro();

            Sel.fChaveTipoString = false;

            Sel.fCampoChave = "Vend.";

            Sel.fCommandText = " select USU.USUARIO, " + Environment.NewLine;
            Sel.fCommandText += "        USU.LOGIN, " + Environment.NewLine;
            Sel.fCommandText += "        FVE.VENDEDOR, " + Environment.NewLine;
            Sel.fCommandText += "        FVE.NOME " + Environment.NewLine;
            Sel.fCommandText += "        from GER_USUARIO USU, FAT_VENDEDOR FVE " + Environment.NewLine;
            Sel.fCommandText += "    where USU.USUARIO = FVE.USUARIO " + Environment.NewLine;
            // EMPRESA and REVENDA are unqualified and take their values from the filter instance's
            // fields, so only vendor links of that company and revenda are listed.
            Sel.fCommandText += "        and EMPRESA = " + pFiltro.empresa.ToString() + "   " + Environment.NewLine;
            Sel.fCommandText += "        and REVENDA = " + pFiltro.revenda.ToString();

            Sel.Colunas = new string[] { "Usu.", "Nome Usuário", "Vend.", "Nome Vendedor" };
            Sel.fIndice = 2;

            Sel.fMultiplaEscolha = true;
            // fSelecionados carries the filter's current selection, so previously chosen rows
            // start out marked.
            Sel.fSelecionados = pFiltro.Selecionados;

            return Sel;
        }

        /// <summary>
        /// Lists every user in GER_USUARIO, active or not, ordered by code, as a multi-select
        /// dialog that is configured but not executed here.
        /// </summary>
        public static SelRegistro SelRegistroBuscaUsuario(UsuariosModulo filtro)
        {
            SelRegistro Sel = new SelRegistro();

            Sel.fChaveTipoString = false;

            Sel.fCampoChave = "Codigo";

            Sel.fCommandText = " SELECT USUARIO, LOGIN from GER_USUARIO order by USUARIO";

            Sel.Colunas = new string[] { "Código", "Login" };

            Sel.fMultiplaEscolha = true;
            Sel.fSelecionados = filtro.Selecionados;

            return Sel;
        }

        /// <summary>
        /// Keeps rows whose ATIVO is any value other than 'N'; by SQL comparison rules a null ATIVO
        /// is also excluded. With usaChaveComposta the key becomes both columns, "Usuário;Login",
        /// instead of the id alone.
        /// </summary>
        public static SelRegistro SelRegistroBuscaUsuariosAtivos(bool permiteSelecaoMultipla, bool usaChaveComposta, string selecionados = null)
        {
            SelRegistro sql = new SelRegistro();

            sql.fChaveTipoString = false;

            sql.fCampoChave = usaChaveComposta ? "Usuário;Login" : "Usuário";

            // "." separates the fields of one key and "," separates records, the same form as the
            // "empresa.revenda" values built further down in this class.
            sql.fSeparadorCampo = ".";
            sql.fSeparadorRegistro = ",";

            sql.fCommandText = " select USUARIO, " + Environment.NewLine;
            sql.fCommandText += "        LOGIN " + Environment.NewLine;
            sql.fCommandText += "        from GER_USUARIO " + Environment.NewLine;
            sql.fCommandText += "  where ATIVO <> 'N'" + Environment.NewLine;
            sql.fCommandText += "  order by USUARIO";
            sql.Colunas = new string[] { "Usuário", "Login" };
            
            sql.fIndice = 0;

            sql.fMultiplaEscolha = permiteSelecaoMultipla;
            sql.fSelecionados = selecionados;
            return sql;
        }

        /// <summary>
        /// Runs the same active-user query as the overload above, with the NOME column added as the
        /// description field; the key is always the id alone, and the multiple-choice flag and
        /// preselection come from the request.
        /// </summary>
        public static SelRegistro SelRegistroBuscaUsuariosAtivos(UsuarioBuscaSelRegistro request)
        {
            SelRegistro sql = new SelRegistro();

            sql.fChaveTipoString = false;

            sql.fCampoChave = "Usuário";
            sql.fCampoDescricao = "Nome";

            sql.fSeparadorCampo = ".";
            sql.fSeparadorRegistro = ",";

            sql.fCommandText = " select USUARIO, " + Environment.NewLine;
            sql.fCommandText += "        NOME, " + Environment.NewLine;
            sql.fCommandText += "        LOGIN " + Environment.NewLine;
            sql.fCommandText += "        from GER_USUARIO " + Environment.NewLine;
            sql.fCommandText += "  where ATIVO <> 'N'" + Environment.NewLine;
            sql.fCommandText += "  order by USUARIO";
            sql.Colunas = new string[] { "Usuário", "Nome", "Login" };

            sql.fIndice = 0;

            sql.fMultiplaEscolha = request.MultiplaEscolha;
            sql.fSelecionados = request.Selecionados;
            return sql;
        }

        /// <summary>
        /// Unlike the static builders, this one calls execute() before returning, so the caller
        /// receives a dialog that has already run its query.
        /// </summary>
        public SelRegistro SelRegistroUsuarios(SelRegistroUsuariosModel pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro Sel = new SelRegistro();

            Sel.fCaption = "Seleção de Usuários";
            Sel.fChaveTipoString = false;

            Sel.fCampoChave = "Cód.";
            Sel.fCampoDescricao = "Nome";

            Sel.fSeparadorCampo = ".";
            Sel.fSeparadorRegistro = ", ";

            // DISTINCT collapses users linked to several vendor rows into one line; the join
            // leaves out users with no vendor link.
            Sel.fCommandText = @" SELECT DISTINCT U.USUARIO, 
                                                  U.NOME
                                             FROM GER_USUARIO U, 
                                                  FAT_VENDEDOR V 
                                            WHERE U.USUARIO = V.USUARIO";
            Sel.Colunas = new string[] { "Cód.", "Nome" };
            Sel.fIndice = 0;

            Sel.fMultiplaEscolha = multiplaEscolha;
            Sel.fSelecionados = pFiltro.Selecionados;
            Sel.execute();
            return Sel;
        }

        /// <summary>
        /// Follows the same executed-dialog pattern as SelRegistroUsuarios, over all rows of
        /// GER_GRUPO, with the group description as the displayed name.
        /// </summary>
        public SelRegistro SelRegistroGrupoUsuarios(SelRegistroUsuariosModel pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro Sel = new SelRegistro();

            Sel.fCaption = "Seleção de Grupos de Usuários";
            Sel.fChaveTipoString = false;

            Sel.fCampoChave = "Cód.";
            Sel.fCampoDescricao = "Descrição";

            Sel.fSeparadorCampo = ".";
            Sel.fSeparadorRegistro = ", ";

            Sel.fCommandText = @" SELECT GRUPO, 
                                         DES_GRUPO
                                    FROM GER_GRUPO";
            Sel.Colunas = new string[] { "Cód.", "Descrição" };
            Sel.fIndice = 0;

            Sel.fMultiplaEscolha = multiplaEscolha;
            Sel.fSelecionados = pFiltro.Selecionados;
            Sel.execute();

            return Sel;
        }

        /// <summary>
        /// Pages through the approver query from SqlBuscaUsuariosParaAprovacao, taking the function
        /// and logged-in flag from the request's extra data and sorting on u.nome.
        /// </summary>
        public SQLPaginacaoResultado<UsuariosParaAprovacaoModel> BuscaUsuariosParaAprovacaoPaginada(SQLPaginacaoRequest<UsuariosParaAprovacaoFiltro, UsuariosParaAprovacaoRequest> request)
        {
            SQLPaginacao sql = new SQLPaginacao();

            SQLPaginacaoResultado<UsuariosParaAprovacaoModel> usuarios = sql.SQLPaginationExecute<UsuariosParaAprovacaoFiltro, UsuariosParaAprovacaoRequest, UsuariosParaAprovacaoModel>(
                  request
                , SqlBuscaUsuariosParaAprovacao(request.DadosAdicionais.Funcao, request.DadosAdicionais.SomenteLogados)
                , campoOrdenacao: "u.nome"
                );

            return usuarios;
        }

        /// <summary>
        /// Lists active users who hold the given function, with a SessoesAtivas column counting
        /// their GER_SESSAO_USUARIO rows whose upper-cased application name starts with one of four
        /// fixed prefixes. The paginated search and the selection dialog both use this string, so a
        /// change here affects both.
        /// </summary>
        private static string SqlBuscaUsuariosParaAprovacao(int funcao, bool somenteLogados)
        {
            string sql = $@"select u.usuario, u.nome, u.ip,
			                (select count(*) from GER_SESSAO_USUARIO GSU 
		                      where GSU.USUARIO = U.USUARIO 
			                    and ((upper(GSU.NOME_APLICATIVO) like 'APOLLO%') 
			                      or (upper(GSU.NOME_APLICATIVO) like 'BRAVOS%')
                                  or (upper(GSU.NOME_APLICATIVO) like 'MELVELIN%')
                                  or (upper(GSU.NOME_APLICATIVO) like 'LINXAUTOSHOP%'))) SessoesAtivas
	                        from ger_usuario u, ger_funcao_usuario f 
	                        where u.usuario = f.usuario 
		                        and f.funcao = {funcao} 
		                        and u.ATIVO = 'S' ";

            // The filter repeats the same subquery because SQL does not allow the SessoesAtivas
            // alias in WHERE; a user with one matching session is kept, and one with none is
            // dropped.
            if (somenteLogados)
            {
                sql += @" and 
			                (select count(*) from GER_SESSAO_USUARIO GSU 
		                      where GSU.USUARIO = U.USUARIO 
			                    and ((upper(GSU.NOME_APLICATIVO) like 'APOLLO%') 
			                      or (upper(GSU.NOME_APLICATIVO) like 'BRAVOS%')
                                  or (upper(GSU.NOME_APLICATIVO) like 'MELVELIN%')
                                  or (upper(GSU.NOME_APLICATIVO) like 'LINXAUTOSHOP%'))) > 0 ";
            }

            return sql;
        }

        /// <summary>
        /// Builds a single-choice dialog over the approver query with no preselection; the four
        /// headers map by position to usuario, nome, ip and SessoesAtivas.
        /// </summary>
        public static SelRegistro SelRegistroBuscaUsuariosParaAprovacao(int funcao, bool somenteLogados)
        {
            string sqlDefault = SqlBuscaUsuariosParaAprovacao(funcao, somenteLogados);

            SelRegistro sql = new SelRegistro();
            sql.fChaveTipoString = false;

            sql.fCampoChave = "Id";
            sql.fCampoDescricao = "Usuário";

            sql.fSeparadorCampo = ".";
            sql.fSeparadorRegistro = ",";

            // "order by 2" sorts by the second selected column, u.nome, the same order the
            // paginated search uses.
            sql.fCommandText = sqlDefault + " order by 2";
            sql.Colunas = new string[] { "Id", "Usuário", "IP", "SessoesAtivas" };
            sql.fIndice = 0;

            sql.fMultiplaEscolha = false;
            sql.fSelecionados = "";
            return sql;
        }

        public static int? BuscaGerenteUsuario(int codigoUsuario)
        {
            string SQL = $@"SELECT GERENTE FROM GER_USUARIO
                        WHERE USUARIO = {codigoUsuario} ";

            return Conexao.GetInstance().GetScalar<int?>(SQL, typeof(int));
        }

        /// <summary>
        /// Returns true only when TIPO_TELA_SOLICITACAO is exactly 'L'; any other value, or a null
        /// result, gives false, because a null char? never equals 'L'.
        /// </summary>
        public static bool LiberaTelaNaSolicitacao(int codigoUsuario)
        {
            string SQL = $@"SELECT TIPO_TELA_SOLICITACAO FROM GER_USUARIO
                        WHERE USUARIO = {codigoUsuario} ";

            return Conexao.GetInstance().GetScalar<char?>(SQL, typeof(char)) == 'L';
        }

        /// <summary>
        /// Returns the function's code, description and modules with a UsuarioPossuiFuncao flag: a
        /// linked user gets 'S', an unlinked user gets 'N', and user 0 always gets 'S' for any
        /// function in GER_FUNCAO. Example: for function 10 with no links, user 0 yields 'S' and
        /// user 12 yields 'N'.
        /// </summary>
        public static RespostaFuncao VerificaFuncao(int codigoUsuario, int funcao)
        {
            // whereSN is the answer used only when the link count is zero, which is how user 0
            // bypasses the GER_FUNCAO_USUARIO check.
            string whereSN = codigoUsuario != 0 ? "N" : "S";

            string SQL = $@" select 
				        FUNCAO Funcao, 
				        DES_FUNCAO DescricaoFuncao, 
				        MODULOS Modulos, 
				        case
					        when ( 
						        select count(USUARIO) 
							        from GER_FUNCAO_USUARIO  
							        where FUNCAO = {funcao} and USUARIO = {codigoUsuario}
							        ) = 0 then '{whereSN}'
					        else 'S' 
				        end UsuarioPossuiFuncao
			        from GER_FUNCAO 
				        where FUNCAO = {funcao} ";

            var dados = Conexao.GetInstance().Obter<RespostaFuncao>(SQL, true);


            return dados;
        }

        /// <summary>
        /// Runs one VerificaFuncao query per entry and keeps the input order; repeated codes
        /// produce repeated entries, and an empty array gives an empty list.
        /// </summary>
        public static List<RespostaFuncao> ObterListaFuncoes(int usuario, int[] funcoes)
        {
            List<RespostaFuncao> listaRetorno = new List<RespostaFuncao>();

            foreach (var funcaoAtual in funcoes)
            {
                RespostaFuncao respostaFuncao = VerificaFuncao(usuario, funcaoAtual);

                listaRetorno.Add(respostaFuncao);
            }

            return listaRetorno;
        }

        /// <summary>
        /// The aliases map the three discount columns onto the PercDescUsuarioModel properties.
        /// </summary>
        public static PercDescUsuarioModel PercentualDescontosUsuario(int codigoUsuario)
        {
            string SQL = $@"select USUARIO,
                                          PCTDESC_PERMITIDO PctdescPermitido,
                                          PCTDESC_PERMITIDO_FRANQUIA PctdescPermitidoFranquia,
                                          PCTDESC_PERMITIDO_MO PctdescPermitidoMo
                                     from GER_USUARIO
                                    where USUARIO = {codigoUsuario} ";

            var percDescontoUsuario = Conexao.GetInstance().Obter<PercDescUsuarioModel>(SQL);

            // When no row is found, the caller still gets a model for that user with all three
            // percentages at 0, so no discount is permitted and no null is returned.
            if (percDescontoUsuario == null)
            {
                return new PercDescUsuarioModel()
                {
                    Usuario = codigoUsuario,
                    PctdescPermitido = 0,
                    PctdescPermitidoMo = 0,
                    PctdescPermitidoFranquia = 0
                };
            }

            return percDescontoUsuario;
        }

        /// <summary>
        /// Reads only the general discount limit; the next method reads the MO limit from its own
        /// column.
        /// </summary>
        public static double MaximoPercentualDescontoUsuario(int codigoUsuario)
        {
            string SQL = $@"SELECT PCTDESC_PERMITIDO FROM GER_USUARIO WHERE USUARIO = {codigoUsuario} ";

            return Conexao.GetInstance().GetScalar<double>(SQL, null);
        }

        public static double MaximoPercentualDescontoMoUsuario(int codigoUsuario)
        {
            string SQL = $@"SELECT PCTDESC_PERMITIDO_MO FROM GER_USUARIO WHERE USUARIO = {codigoUsuario} ";

            return Conexao.GetInstance().GetScalar<double>(SQL, null);
        }

        /// <summary>
        /// Builds, without running, the company/revenda query for a menu: indice 1 selects Empresa,
        /// Revenda and NomeFantasia, and indice 2 drops Empresa. Only these two values choose a
        /// column list.
        /// </summary>
        public string BuscaEmpresaRevendaUsuario(int PMenu, int PUsuario, int indice = 1)
        {
            string xSQL = "";
            switch (indice)
            {
                case 1:
                    xSQL = "GR.EMPRESA as Empresa, GR.REVENDA as Revenda, GR.NOME_FANTASIA as NomeFantasia";
                    break;
                case 2:
                    xSQL = "GR.REVENDA as Revenda, GR.NOME_FANTASIA as NomeFantasia";
                    break;
            }
            FuncoesGerais fGerais = new FuncoesGerais();
            // A user id of 0, or a user whose group BuscaGrupo returns as 0, sees every revenda;
            // any other user sees only the revendas linked to them for this menu in
            // GER_USUARIO_MENU. Example: user 7 in group 3 with menu links for (1,1) and (1,4)
            // gets just those two rows.
            if (PUsuario == 0 || fGerais.BuscaGrupo(PUsuario) == 0)
            {
                return @"select " + xSQL + @" 
                            from GER_REVENDA GR
                        order by EMPRESA, REVENDA";
            }
            else
            {
                return $@"select {xSQL}
                            from GER_USUARIO_MENU GMU
                            inner join GER_REVENDA GR on (GR.EMPRESA = GMU.EMPRESA
                                                     and  GR.REVENDA = GMU.REVENDA)
                            where GMU.USUARIO = {PUsuario}
                              and GMU.MENU    = {PMenu}
                         order by GR.EMPRESA, GR.REVENDA";
            }
        }
        /// <summary>
        /// Returns true when the query returns at least one row, using the default indice 1 column
        /// list.
        /// </summary>
        public bool PossuiEmpresaRevendaUsuario(int menu, int usuario)
        {
            return DbContext.Obter<BuscaEmpresaRevendaUsuarioModel>(BuscaEmpresaRevendaUsuario(menu, usuario), new { }) != null;
        }

        public List<BuscaEmpresaRevendaUsuarioModel> RetornaEmpresaRevendaUsuario(int menu, int usuario)
        {
            return DbContext.ObterLista<BuscaEmpresaRevendaUsuarioModel>(BuscaEmpresaRevendaUsuario(menu, usuario), new { });
        }

        /// <summary>
        /// Flattens each row into an EmpresaModel whose codigo joins Empresa and Revenda with a
        /// dot; for example, Empresa 1 and Revenda 4 give "1.4", the same form used for dialog
        /// selections.
        /// </summary>
        public List<EmpresaModel> RetornaEmpresaUsuario(int menu, int usuario)
        {
            List<EmpresaModel> empresas = new List<EmpresaModel>();

            List<BuscaEmpresaRevendaUsuarioModel> listaEmpresas = RetornaEmpresaRevendaUsuario(menu, usuario);
            foreach (BuscaEmpresaRevendaUsuarioModel empr in listaEmpresas)
            {
                EmpresaModel empre = new EmpresaModel();
                empre.codigo = empr.Empresa + "." + empr.Revenda;
                empre.nome = empr.NomeFantasia;
                empresas.Add(empre);
            }

            return empresas;
        }

        /// <summary>
        /// Only indice 0 sets the caption, the composite key "Emp.;Rev." and the command text; the
        /// query comes from the menu overload with its default three columns, which line up with
        /// the three headers.
        /// </summary>
        public SelRegistro SelRegistroEmpresaRevendaUsuario(UsuariosModulo filtro, int menu, int usuario, int indice = 0, bool multiplaEscolha = true)
        {
            SelRegistro Sel = new SelRegistro();

            Sel.fChaveTipoString = false;

            Sel.fSeparadorCampo = ".";
            Sel.fSeparadorRegistro = ",";

            if (indice == 0)
            {
              Sel.fCaption = "Seleção das Transações";

              Sel.fCampoChave = "Emp.;Rev.";

              Sel.Colunas = new string[] { "Emp.", "Rev.", "Razão" };
              Sel.fCommandText = this.BuscaEmpresaRevendaUsuario(menu, usuario);                

            }

            Sel.fIndice = 0;

            Sel.fMultiplaEscolha = multiplaEscolha;
            Sel.fSelecionados = filtro.Selecionados;

            // A user without function 284 has the preselection replaced by the filter's own
            // company and revenda; for example, empresa 1 and revenda 3 give "1.3", in the
            // field.record form set above.
            if (funcoesGerais.PermissaoFuncao(usuario, 284) == false)
            {
                Sel.fSelecionados = $"{filtro.empresa}.{filtro.revenda}";
            }

            // Set to 0 just before execute(), after the function 284 check has already fixed the
            // preselection.
            Sel.fFuncaoPermissao = 0;
            Sel.execute();
            return Sel;
        }

        /// <summary>
        /// This variant has no menu filter: users with id 0 or group 0 see all revendas, and other
        /// users see every revenda linked to them in GER_USUARIO_MENU under any menu. With Selrozo
        /// true, both branches restrict GR.MARCA to two fixed brand codes.
        /// </summary>
        public string BuscaEmpresaRevendaUsuario(int PUsuario, bool Selrozo = true)
        {
            string SQL;
            FuncoesGerais fGerais = new FuncoesGerais();
            if (PUsuario == 0 || fGerais.BuscaGrupo(PUsuario) == 0)
            {
                SQL = "select GR.EMPRESA, " +
                        "GR.REVENDA, " +
                        "GR.NOME_FANTASIA as NomeFantasia " +
                    "from GER_REVENDA GR " +                    
                    (Selrozo ? "Where GR.MARCA in ('TOYO','LX') " : "");
            }
            else
            {
                SQL = "select GR.EMPRESA, " +
                          "GR.REVENDA, " +
                          "GR.NOME_FANTASIA as NomeFantasia " +
                    "   from GER_USUARIO_MENU GMU " +
                    "   inner join GER_REVENDA GR on (GR.EMPRESA = GMU.EMPRESA " +
                                                "and  GR.REVENDA = GMU.REVENDA " + ") " +
                    "   where GMU.USUARIO = " + PUsuario.ToString() + " " +
                    ((Selrozo) ? " and GR.MARCA in ('TOYO','LX') " : "");
            }

            // The ORDER BY is appended after both branches, so the optional MARCA condition always
            // comes before it.
            SQL = SQL + " " +
                    "order by GR.EMPRESA, GR.REVENDA";
            return SQL;
        }

        /// <summary>
        /// Wraps the single menu in a list and delegates to the list overload.
        /// </summary>
        public bool getObterPermissaoMenuUsuario(int Usuario, int Empresa, int Revenda, int Menu)
        {
            return this.getObterPermissaoMenuUsuario(Usuario, Empresa, Revenda, new List<int>() { Menu });
        }

        /// <summary>
        /// Returns true when the user holds at least one of the given menus in that empresa and
        /// revenda; the codes are joined with commas into one IN list, so 15151 and 200 become "in
        /// (15151,200)".
        /// </summary>
        public bool getObterPermissaoMenuUsuario(int Usuario, int Empresa, int Revenda, IEnumerable<int> Menu)
        {
            StringBuilder SQL = new StringBuilder();

            SQL.Append("Select menu from ger_usuario_menu ");
            SQL.Append($"where empresa = {Empresa} ");
            SQL.Append($"and revenda = {Revenda} ");
            SQL.Append($"and usuario = {Usuario} ");
            SQL.Append($"and menu in ({String.Join(",", Menu)})");

            return Conexao.GetInstance().GetData(SQL.ToString()).Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// Lists messages sent to the user, newest first, with the sender's name and a readable
        /// Status text for 'N' and 'L'. A non-empty status filters on that SITUACAO; otherwise the
        /// query returns pending messages plus any whose date equals the moment of the call.
        /// </summary>
        public SQLPaginacaoResultado<MensagemUsuario> BuscaMensagensUsuario(int idUsuario, string status, int numeroPagina = 0, int registrosPorPagina = 0)
        {
            try
            {
                string SQL = " Select GM.DTA_MENSAGEM as DataMensagem,  " + Environment.NewLine;
                SQL += "               GM.USUARIO_ORIGEM as UsuarioOrigem," + Environment.NewLine;
                SQL += "               GM.ASSUNTO as Assunto, " + Environment.NewLine;
                SQL += "               GM.MENSAGEM as Mensagem," + Environment.NewLine;
                SQL += "               GU.NOME as UsuarioOrigemNome," + Environment.NewLine;
                SQL += "               GM.SITUACAO as Situacao," + Environment.NewLine;
                SQL += "               CASE" + Environment.NewLine;
                SQL += "				    WHEN GM.SITUACAO = 'N' THEN 'Pendente'" + Environment.NewLine;
                SQL += "				    WHEN GM.SITUACAO = 'L' THEN 'Lida'" + Environment.NewLine;
                SQL += "			   END AS Status," + Environment.NewLine;
                SQL += "               GM.USUARIO_DESTINO as UsuarioDestino" + Environment.NewLine;
                SQL += "          from GER_MENSAGEM GM " + Environment.NewLine;
                SQL += "          inner join GER_USUARIO GU on (GM.USUARIO_ORIGEM = GU.USUARIO) " + Environment.NewLine;
                SQL += "          where GM.USUARIO_DESTINO = :idUsuario " + Environment.NewLine;
                if(!string.IsNullOrEmpty(status))
                {
                    SQL += "AND GM.SITUACAO = :status" + Environment.NewLine;
                }
                else
                {
                    SQL += "AND (GM.SITUACAO = 'N' or DTA_MENSAGEM = :dtaMensagem)" + Environment.NewLine;
                }

                SQLPaginacao sql = new SQLPaginacao();

                // The anonymous object supplies :idUsuario, :dtaMensagem and :status by name, and
                // status is passed even when the SQL does not use it; dtaMensagem is DateTime.Now,
                // taken when this object is built.
                SQLPaginacaoRequest<MensagemUsuarioFiltro, object> request = new SQLPaginacaoRequest<MensagemUsuarioFiltro, object>()
                {
                    DadosAdicionais = new { idUsuario, dtaMensagem = DateTime.Now, status },
                    ItensPorPagina = registrosPorPagina,
                    Pagina = numeroPagina,
                    Ordenar = new SQLPaginacaoRequestOrdenar()
                    {
                        Coluna = "GM.DTA_MENSAGEM",
                        Ordem = " DESC "
                    }
                };

                var mensagens = sql.SQLPaginationExecute<MensagemUsuarioFiltro, object, MensagemUsuario>(
                    request
                  , SQL
                  , campoOrdenacao: " GM.DTA_MENSAGEM "
                  );

                return mensagens;
            }
            catch (Exception e)
            {
                throw new Exception("BuscaMensagensUsuario - Erro ao executar comando SQL: " + e);
            }
        }

        /// <summary>
        /// Counts pending 'N' messages with the same join and recipient filter as
        /// BuscaMensagensUsuario, so the count matches that list's pending rows; any failure
        /// returns 0 instead of throwing, which keeps the notification counters computable.
        /// </summary>
        public int ExisteNovasMensagens(int idUsuario)
        {
            try
            {
                string SQL = "Select COUNT(*) as Total" + Environment.NewLine;
                SQL += "          from GER_MENSAGEM GM " + Environment.NewLine;
                SQL += "          inner join GER_USUARIO GU on (GM.USUARIO_ORIGEM = GU.USUARIO) " + Environment.NewLine;
                SQL += "         where GM.USUARIO_DESTINO = :idUsuario " + Environment.NewLine;
                SQL += "            AND GM.SITUACAO = 'N' ";                

                return DbContext.ObterScalar<int>(SQL, new { idUsuario });
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Contadores de pendências do usuário para a barra superior: correio não lido, aprovações
        /// pendentes e notificações (Notifica+) do sistema informado.
        /// </summary>
        public NovasNotificacoesModel CalculaNotificacoes(int empresa, int revenda, int usuario, string codigoSistema)
        {
            // The three counters come from separate modules that share this instance's DbContext.
            var retorno = new NovasNotificacoesModel
            {
                TotalCorreio = ExisteNovasMensagens(usuario),
                TotalAprovacao = new MelveLin.Geral.Modulos.GerAprovacaoModulo(DbContext).AprovacaoPendentes(usuario),
                TotalNotifica = new MelveLin.Geral.Modulos.GerNotificaMaisUsuarioModulo(DbContext).NotificacoesPendentes(usuario, codigoSistema)
            };
            // Total is the plain sum; for example, 2 unread mails, 1 approval and 4 notifications
            // give 7.
            retorno.Total = retorno.TotalCorreio + retorno.TotalAprovacao + retorno.TotalNotifica;

            return retorno;
        }

        /// <summary>
        /// Marca como lida ('L') a mensagem do correio interno enviada por origem ao usuário na data informada.
        /// </summary>
        public string AtualizaMensCorreiosParaLida(int origem, int usuario, DateTime dtaMensagem)
        {
            // The fixed confirmation text is returned whenever DefinirMensagemLida completes
            // without throwing.
            DefinirMensagemLida(dtaMensagem, origem, usuario);
            return "Mensagem marcada como lida";
        }

        /// <summary>
        /// The inner join with GER_GRUPO leaves out users whose GRUPO has no matching group row;
        /// the aliases match UsuarioModel properties, and rows come back in id order.
        /// </summary>
        public List<UsuarioModel> BuscaCadastroDeUsuarios()
        {
            try
            {
                string SQL = " select GU.USUARIO CodigoUsuario," + Environment.NewLine;
                SQL += "         GU.LOGIN Login,  " + Environment.NewLine;
                SQL += "         GU.NOME NomeUsuario, " + Environment.NewLine;
                SQL += "         GU.GRUPO CodigoGrupo, " + Environment.NewLine;
                SQL += "         GG.DES_GRUPO DescricaoGrupo " + Environment.NewLine;
                SQL += " from GER_USUARIO GU" + Environment.NewLine;
                SQL += " INNER JOIN GER_GRUPO GG on (GU.GRUPO = GG.GRUPO)" + Environment.NewLine;
                SQL += " order by GU.USUARIO ";

                return Conexao.GetInstance().ObterLista<UsuarioModel>(SQL, true);
            }
            catch (Exception e)
            {
                throw new Exception("BuscaCadastroDeUsuarios - Erro ao executar comando SQL: " + e);
            }
        }
    }
}
