/*
 * Creates, extends, lists and removes user sessions stored in the GER_SESSAO_USUARIO table, and
 * checks the license count when a session is created. IncluirSessaoUsuario builds a numeric
 * session ID from the database connection ID and a random number, then inserts the row with a
 * 30-minute validity. Other methods take that ID as IdSessaoAtiva: they extend its validity,
 * switch its company and store ("empresa"/"revenda") and issue a new token, or read it back. The
 * "EMPRESA.REVENDA" text built by RetornaInformacoesSessao is the same format TrocarRevendaSessao
 * splits. Most SQL is written twice, once for Oracle and once in SQL Server style (dateadd,
 * @@SPID).
 */
using MelveLin.DTO.Models.Updates;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Seguranca.Modulo;
using System.Net;
using MelveLin.Utils;

namespace MelveLin.Geral.Modulos
{
    public class GerSessaoUsuarioModulo : BaseModulo
    {
        public GerSessaoUsuarioModulo()
            : this(null)
        { }

        public GerSessaoUsuarioModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        /// <summary>
        /// INCLUI UMA NOVA SESSÃO PARA O USUÁRIO E RETORNA O SEU ID.
        /// </summary>
        /// <returns> ID da sessão </returns>
        public double IncluirSessaoUsuario(int usuario, int empresa, int revenda, IFatVendedorModulo fatVendedorModulo = null)
        {
            // Any exception in the steps below makes the method return 0, including one raised
            // after the session row has already been inserted.
            GerLicencaUsoModulo gerLicencaUsoModulo = new GerLicencaUsoModulo();

            double idBancoAtual = ContextRequest.GetContextIdSessaoAtiva();

            try
            {
                // The ID is connection ID, then "000", then a random value from 0 to 9999 that is
                // not zero-padded. For example, SID "123" and random 42 give "12300042", which
                // becomes 12300042.
                double id = Convert.ToDouble( RetornaIDBD() + "000" + (System.Security.Cryptography.RandomNumberGenerator.GetInt32(10000).ToString()) );
                idBancoAtual = id;

                //// Remove Sessões atual (rodar sempre para garantir que a sessão anterior deixe de existir).
                RemoveSessaoAtiva(idBancoAtual);

                string NomeAplicativo = ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal");
                // The row's validity is set by the database clock, 30 minutes ahead. IdBanco takes
                // AUDSID on Oracle and the same @@SPID as the ID prefix on the other engine.
                InsereGerSessaoUsuario(new InsereGerSessaoUsuarioModel
                {
                    Id = id,
                    Empresa = empresa,
                    Revenda = revenda,
                    Usuario = usuario,
                    NomeAplicativo = NomeAplicativo,
                    IdBanco = RetornaIDGeralBD()
                }, null);

                // This is counted after the insert, so the current user is already included.
                int sessoesAtuais = RetornaSessoesAtuais();
                bool adicionouLicenca = false;
                if (gerLicencaUsoModulo.RetornaGerLicensaUso(empresa, revenda)==null)   //IN CASE THIS TABLE DIDNT HAD EMPRESA&REVENDA ADD A NEW INSTANCE
                {
                    gerLicencaUsoModulo.InsereGerLicensaUso(empresa, revenda, 0, DateTime.Now);
                    adicionouLicenca = true;
                }
                
                // The day gap is an OADate difference, so it includes fractions. A DtaReg 45.5
                // days old exceeds 40 and gives a maximum of 0; a null DtaReg makes .Value throw,
                // and the method returns 0.
                MaximosGerLicensaUso maximosLicenca = gerLicencaUsoModulo.RetornaSomaMaximosGerLicensaUso();
                int maximoUsuarios;
                if (CNPUtils.CompareValue(Convert.ToDecimal(DateTime.Now.ToOADate() - maximosLicenca.DtaReg.Value.ToOADate()), 40) > 0) maximoUsuarios = 0;  //LAST SELL HAPPENED ABOVE 40 DAYS, LICENSES ARE EXPIRED
                else maximoUsuarios = Convert.ToInt32(maximosLicenca.QtdUsuariosUso ?? 0);
                // For example, 5 distinct users against a maximum of 4 triggers the update. A
                // license row inserted just above also triggers it, whatever the counts.
                if ((sessoesAtuais>maximoUsuarios) || adicionouLicenca)
                    gerLicencaUsoModulo.AtualizaGerLicensaUsoGerSessaoUsuario();

                // The call is skipped when no vendor module is passed.
                fatVendedorModulo?.AtualizaLiberacaoFluxoLojaGerSessaoUsuario(empresa, revenda, usuario, DateTime.Now);

                return idBancoAtual;
            }
            catch (System.Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// RETORNA A QUANTIDADE ATUAL DE SESSÕES.
        /// </summary>
        public int RetornaSessoesAtuais()
        {
            // Users are counted distinctly across all companies, so one user with three sessions
            // counts once. Rows past their validity that have not been deleted are counted too.
            var sql = @"select count(USUARIO)
                                                  from (select distinct USUARIO 
                                                          from GER_SESSAO_USUARIO) GS1";

            return DbContext.ObterScalar<int>(sql);
        }

        /// <summary>
        /// INSERE GERSESSAOUSUARIO.
        /// </summary>
        public void InsereGerSessaoUsuario(InsereGerSessaoUsuarioModel request, string dataVariavel)
        {
            // The validity expression is spliced in per engine. Oracle date arithmetic is in days,
            // so 1/24/60*30 is 30 minutes.
            string sql = "insert into GER_SESSAO_USUARIO (ID, USUARIO, DTA_VALIDADE, NOME_APLICATIVO, EMPRESA, REVENDA, ID_BANCO) \n" +
                            "                                                            values\n" +
                            "                                                                   (:Id, :Usuario, ";
            if (DbContext.IsOracle())
                sql += " SYSDATE + (1/24/60*30) ";
            else
                sql += " dateadd(minute,30,current_timestamp) ";
            sql += " , :NomeAplicativo, :Empresa, :Revenda, :IdBanco)";

            // Parameters bind by name to the model's Id, Usuario, NomeAplicativo, Empresa, Revenda
            // and IdBanco properties.
            DbContext.Execute(sql, request);
        }

        /// <summary>
        /// RETORNA O ID DA CONEXÃO PARA O BANCO DE DADOS.
        /// </summary>
        public string RetornaIDBD()
        {
            // V$MYSTAT has one row per statistic, all with the same SID, and DISTINCT collapses
            // them into one value. It is returned as a string so IncluirSessaoUsuario can
            // concatenate it.
            if (DbContext.IsOracle())
            {
                return DbContext.Obter<string>("SELECT DISTINCT SID FROM V$MYSTAT");
            }
            else
            {
                return DbContext.Obter<string>("SELECT @@SPID SID");
            }
        }

        /// <summary>
        /// RETORNA O ID DO BANCO.
        /// </summary>
        public double RetornaIDGeralBD()
        {
            if (DbContext.IsOracle())
            {
                // AUDSID is matched to the current session's userenv('sessionid'). On the other
                // engine this returns the same @@SPID as RetornaIDBD, as a number.
                return DbContext.ObterScalar<double>("select AUDSID from GV$SESSION where AUDSID = userenv('sessionid')");
            }
            else
            {
                return DbContext.ObterScalar<double>("SELECT @@SPID SID");
            }
        }

        /// <summary>
        /// This is the row shape for the join in TrocarRevendaSessao; the property names match that
        /// query's column aliases.
        /// </summary>
        private class LoginTrocarRevendaSessao
        {
            public Int32 Usuario { get; set; }
            public string Login { get; set; }
            public string NomeUsuario { get; set; }
            public string Grupo { get; set; }
        }

        /// <summary>
        /// REMOVE A SESSÃO ATIVA.
        /// </summary>
        public void RemoveSessaoAtiva(double idSessaoAtiva)
        {
            // Only the row with this ID is deleted; an ID with no row changes nothing.
            string sql = "delete from GER_SESSAO_USUARIO where ID = :idSessaoAtiva ";

            DbContext.Execute(sql, new { idSessaoAtiva });
        }

        /// <summary>
        /// REMOVE SESSÕES VENCIDAS.
        /// </summary>
        public void RemoveSessoesVencidas()
        {
            string sqlDataAtualBanco = null;

            // Unlike the rest of the class, this goes through the static Conexao rather than
            // DbContext, and picks the date keyword by comparing the engine name with "ORACLE".
            if (Conexao.BancoDados() == "ORACLE")
                sqlDataAtualBanco = "SYSDATE";
            else
                sqlDataAtualBanco = "CURRENT_TIMESTAMP";

            // The comparison is strict, so a row whose validity equals the current time stays.
            string sql = "Delete from GER_SESSAO_USUARIO where DTA_VALIDADE < " + sqlDataAtualBanco;
            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// TROCA UMA REVENDA PARA A SESSÃO ATIVA DO USUÁRIO.
        /// </summary>
        public Token TrocarRevendaSessao(EmpresaRevendaUsuarioRequest request)
        {

            try
            {
                // "12.3" splits into ["12", "3"]. Text without a dot makes retorno[1] throw, which
                // is caught, and the method returns null.
                var retorno = request.EmpresaRevenda.Split(".");

                string sql = "update GER_SESSAO_USUARIO set EMPRESA = :empresa , REVENDA = :revenda where ID = :IdSessaoAtiva";
                // The update runs before the TryParse below, so a non-numeric company part still
                // changes the row, and the method then returns null.
                DbContext.Execute(sql, new { empresa = retorno[0].ToString(), revenda = retorno[1].ToString(), request.IdSessaoAtiva });

                var empresa = 0;
                if (Int32.TryParse(retorno[0].ToString(), out empresa))
                {
                    // The contracted module list for the new company goes into the token.
                    var modulosContratados = ChaveMelveLinModulo.ListaModulosContratados(empresa);

                    sql = @"select GS.USUARIO as Usuario, GU.LOGIN as Login, GU.NOME as NomeUsuario, GU.GRUPO as Grupo
                                from GER_SESSAO_USUARIO GS
                                left join GER_USUARIO GU on
                                    GS.USUARIO = GU.USUARIO
                                where GS.ID = :IdSessaoAtiva";

                    // The left join keeps the session row when GER_USUARIO has no match; login,
                    // name and group are then null.
                    var infoUsuario = DbContext.Obter<LoginTrocarRevendaSessao>(sql, new {IdSessaoAtiva = request.IdSessaoAtiva});
     
                    DadosGeraTokenModel dadosToken = new DadosGeraTokenModel
                    {
                        CodigoUsuario = infoUsuario.Usuario,
                        UserName = infoUsuario.Login,
                        ModulosContratados = modulosContratados,
                        Empresa = retorno[0].ToInt(),
                        Revenda = retorno[1].ToInt(),
                        IdSessaoAtiva = request.IdSessaoAtiva,
                        NomeUsuario = infoUsuario.NomeUsuario,
                        Grupo = infoUsuario.Grupo
                    };

                    Token token = TokenProvider.GenerateToken(dadosToken);
                    return token;
                }
            }
            catch
            {

            }

            // Reached when the company part does not parse as an integer, or after any exception.
            return null;
        }

        /// <summary> 
        /// ATUALIZA A VALIDADE DA SESSÃO DO USUÁRIO (ADICIONA MAIS 10 MINUTOS NA SESSÃO). 
        /// </summary>
        public void AtualizaValidadeSessaoUsuario(AtualizaValidadeSessaoUsuarioRequest dadosRequest)
        {
            // Messages are collected here and raised together, so one failure can report both a
            // missing ID and a missing session.
            var excecoes = new ExceptionList();

            if (dadosRequest.IdSessaoAtiva <= 0)
                excecoes.AddMessage("ID da sessão ativa não informada.");

            // This count runs even when the ID is not positive; the ID is written straight into
            // the SQL text.
            var consultaSessao = $"select count(0) from GER_SESSAO_USUARIO where ID = {dadosRequest.IdSessaoAtiva}";

            int retornoConsultaSessao = DbContext.ObterScalar<int>(consultaSessao);

            if (retornoConsultaSessao <= 0)
                excecoes.AddMessage($"Sessão ID [{dadosRequest.IdSessaoAtiva}] expirada.");

            excecoes.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            // A null, 0 or negative AddMinutos becomes 10; for example, -5 gives 10.
            if (dadosRequest.AddMinutos == null || dadosRequest.AddMinutos <= 0)
                dadosRequest.AddMinutos = 10;

            string bancoDados;
            // The new validity counts from now, not from the old value. For example, 15 minutes on
            // Oracle is SYSDATE + 15/1440 of a day.
            if (DbContext.IsOracle())
                bancoDados = $"SYSDATE + (1/24/60*{dadosRequest.AddMinutos}) ";
            else
                bancoDados = $"dateadd(minute,{dadosRequest.AddMinutos},current_timestamp) ";

            var update = $"update GER_SESSAO_USUARIO set DTA_VALIDADE = {bancoDados} where ID = {dadosRequest.IdSessaoAtiva}";

            DbContext.Execute(update);
        }
        
        /// <summary> 
        /// RETORNA A EMPRESA/REVENDA DA SESSÃO ATUAL OU PERMITIDAS DO USUÁRIO 
        /// </summary>
        public RetornaInformacoesSessao RetornaInformacoesSessao(string usuario, double idSessaoAtiva)
        {

            RetornaInformacoesSessao response = new RetornaInformacoesSessao();

            // This builds "EMPRESA.REVENDA", for example 12 and 3 give "12.3". The CAST to
            // fixed-length char pads with spaces, which RTRIM removes. TrocarRevendaSessao splits
            // this same format.
            string empresaRevenda = DbContext.ObterScalar<string>(@"SELECT 
                                                                   CONCAT(CONCAT(RTRIM(CAST(EMPRESA as char(6))),'.'), RTRIM(CAST(REVENDA as char(2)))) as EmpresaRevenda 
                                                               FROM GER_SESSAO_USUARIO WHERE ID = :idSessaoAtiva", new { idSessaoAtiva });

            // A session that already has a company returns at once; otherwise the user's default
            // store is looked up.
            if (!string.IsNullOrEmpty(empresaRevenda))
            {
                response.EmpresaRevenda = empresaRevenda;
                return response;
            }

            String usuarioPadraoApollo = "";
            // Administrators get every GER_REVENDA row, left-joined to their own links; stores
            // they are not linked to get PADRAO 'N' from the coalesce.
            if (new Login().UsuarioAdministradorApollo(usuario.ToInt()))
            {
                //USUARIOS ADMINISTRADORES APOLLO TEM PERMISSAO PARA EMPRESAS ONDE NAO SE CADASTROU O USUARIO
                usuarioPadraoApollo = @" select CONCAT(CONCAT(RTRIM(CAST(B.EMPRESA as char(6))),'.'), RTRIM(CAST(B.REVENDA as char(2)))) as EmpresaRevenda, (select P.UTILIZA_PPS from GER_PARAMETRO_PPS P where P.EMPRESA = B.EMPRESA and P.REVENDA = B.REVENDA) PPS,  (select P.USA_PRECO_SITE_PPSO from GER_PARAMETRO_PPS P where P.EMPRESA = B.EMPRESA and P.REVENDA = B.REVENDA) PRECO_SITE_PPSO,  B.RAZAO_SOCIAL, B.NOME_FANTASIA, B.MARCA, coalesce(A.PADRAO, 'N') PADRAO, B.REVENDA_VENDE_OUTRA_MARCA from GER_REVENDA B  left join (select EMPRESA, REVENDA, USUARIO, PADRAO from GER_USUARIO_REVENDA) A on (A.EMPRESA = B.EMPRESA and A.REVENDA = B.REVENDA and A.USUARIO = :usuario ) order by B.EMPRESA, B.REVENDA";
            }
            else
            {
                // Other users get only the stores linked to them in GER_USUARIO_REVENDA.
                usuarioPadraoApollo = @"   select CONCAT(CONCAT(RTRIM(CAST(A.EMPRESA as char(6))),'.'), RTRIM(CAST(A.REVENDA as char(2)))) as EmpresaRevenda, 
                                     (select P.UTILIZA_PPS 
                                         from GER_PARAMETRO_PPS P 
                                        where P.EMPRESA = B.EMPRESA 
                                          and P.REVENDA = B.REVENDA) PPS, 
                                       B.RAZAO_SOCIAL, 
                                       B.NOME_FANTASIA, 
                                       B.MARCA, 
                                       A.PADRAO, 
                                       B.REVENDA_VENDE_OUTRA_MARCA 
                                from GER_USUARIO_REVENDA A, GER_REVENDA B
                                where A.EMPRESA = B.EMPRESA
                                  and A.REVENDA = B.REVENDA
                                  and USUARIO = :usuario "
                                 + " order by A.EMPRESA, A.REVENDA";
            }

            // Each row comes back as a dictionary keyed by column alias, which the loop below
            // reads.
            var conversas = DbContext.ToListDictionary(usuarioPadraoApollo, new { usuario });
            if (conversas != null && conversas.Count > 0)
            {
                foreach (var item in conversas)
                {
                    // Rows are ordered by company and store, so the first default ('S') wins. With
                    // no default, EmpresaRevenda keeps the value it had when the response was
                    // created.
                    if (item["PADRAO"]?.ToString() == "S")
                    {
                        response.EmpresaRevenda = item["EmpresaRevenda"]?.ToString();
                        return response;
                    }
                }
            }

            return response;

        }

        public List<EmpresaUsuarioSessaoModel> ObterEmpresasUsuario(int usuario, string nomeAplicativo, DbTransaction dbTransaction = null)
        {
            // Lists the user's linked stores and marks as logged in the store of the user's
            // session with the latest validity for this application. Sorting puts the logged-in
            // store first, then the default store, then the rest by company and store code.
            var query = @"  SELECT GR.EMPRESA,
	                                GR.REVENDA,
									GR.NOME_FANTASIA NomeFantasia,
	                                case when GSU.EMPRESA > 0 and GR.EMPRESA = GSU.EMPRESA and GR.REVENDA = GSU.REVENDA
		                                then 'S'
		                                else 'N'
	                                end EmpresaLogada,
	                                COALESCE(GUR.PADRAO, 'N') EmpresaPadrao
                                from GER_REVENDA GR
                               inner join GER_USUARIO_REVENDA GUR on (GUR.EMPRESA = GR.EMPRESA and GUR.REVENDA = GR.REVENDA)
                                left join (select max(GSU.DTA_VALIDADE) as DTA_VALIDADE,
					                              GSU.USUARIO
			                                 from GER_SESSAO_USUARIO GSU
			                                where GSU.NOME_APLICATIVO = :NomeAplicativo
			                                group by USUARIO
			                               ) ULTGSU on (ULTGSU.USUARIO = GUR.USUARIO)
                                left join GER_SESSAO_USUARIO GSU on (GSU.USUARIO = GUR.USUARIO and GSU.DTA_VALIDADE = ULTGSU.DTA_VALIDADE)
                               where GUR.USUARIO = :Usuario
                               order by EmpresaLogada desc,
                                        EmpresaPadrao desc,
                                        GR.EMPRESA,
                                        GR.REVENDA ";

            // The optional transaction lets callers run this inside their own unit of work.
            return DbContext.ObterLista<EmpresaUsuarioSessaoModel>(query, new { Usuario = usuario, NomeAplicativo = nomeAplicativo }, dbTransaction);
        }

        public SelRegistro SelRegistroSessoesUsuarios(SelRegistroSessoesUsuariosRequest pFiltro)
        {
            // The caller's own session is left out; the filter values are written straight into
            // the SQL text.
            string sql = $@"select GSU.ID,                                
                          (select LOGIN from GER_USUARIO         
                            where USUARIO = GSU.USUARIO) NOME,   
                          GSU.DTA_VALIDADE, GSU.NOME_APLICATIVO, 
                          GSU.EMPRESA, GSU.REVENDA,              
                          GSU.ACERTA_ESTOQUE                     
                     from GER_SESSAO_USUARIO GSU                 
                     where EMPRESA  = {pFiltro.Empresa}
                       and REVENDA  = {pFiltro.Revenda}
                       and GSU.ID <> {pFiltro.IdSessaoAtiva} ";

            // Colunas gives display names for the seven selected columns, in order; ID is the key
            // column. The comma record separator matches the split in DeletaSessoesUsuarios.
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "ID",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "ID", "Login", "Validade", "Aplicativo", "Empresa", "Revenda", "AcertaEstoque" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = ((BuscaSelRegistro)pFiltro).Selecionados
            };
            selRegistro.execute();

            return selRegistro;
        }

        public void DeletaSessoesUsuarios(DeletaSessoesUsuariosRequest request)
        {
            // The company and store filters keep an ID selected from another company from being
            // deleted.
            var query = @"delete from GER_SESSAO_USUARIO 
                        where EMPRESA  = :Empresa
                          and REVENDA  = :Revenda
                          and ID  in :Selecionados ";

            DbContext.Execute(query, new 
            {
                request.Empresa, 
                request.Revenda, 
                Selecionados = request.SessaoSelecionados.Split(",").ToList()
            });
        }

        public long RetornaTotalUsuarios(int empresa, int revenda, int usuario)
        {
            // Session rows are counted, not distinct users, so another user with two sessions
            // counts twice; the given user's own sessions are left out.
            var query = @"select count(*)                                 
                                                           from GER_SESSAO_USUARIO                       
                                                          where EMPRESA  = :empresa
                                                            and REVENDA  = :revenda
                                                            and USUARIO <> :usuario ";

            return DbContext.ExecuteScalar<long>(query, new { empresa, revenda, usuario });
        }

        /// <summary>
        /// Altera o campo Acerta Estoque
        /// </summary>
        /// <param name="acertaEstoque">S/N</param>
        /// <param name="id">ID da sessão</param>
        public void AlteraAcertaEstoque(char? acertaEstoque, long id)
        {
            // Only the session with this ID is changed; there is no company filter.
            var query = @"update GER_SESSAO_USUARIO
                            SET ACERTA_ESTOQUE = :acertaEstoque
                        where ID = :id ";

            DbContext.Execute(query, new { acertaEstoque, id });
        }
    }
}
