/*
 * Manages log-retention settings in four tables: named retention profiles with per-severity day
 * counts stored as JSON, branch defaults, special overrides per branch, process and severity, and
 * per-process settings. ObterConfiguracaoCompleta reads all of them inside one transaction and
 * seeds defaults when tables are empty. The Gravar methods check permissions and existence, then
 * pick UPDATE or INSERT and write an audit entry. The Excluir methods check delete permission and
 * usage first. All queries share the Transacao property, so a write called during an open
 * read-or-delete transaction joins it instead of opening its own.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Results.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils.Enums;
using Newtonsoft.Json;

namespace MelveLin.SisLog.Modulo
{
    public class SisLogConfigModulo : BaseModulo
    {
        /// <summary>
        /// Built over the same DbContext as this module, so process queries can join the
        /// transaction passed to them.
        /// </summary>
        private readonly SisProcessoLogModulo SisProcessoLog;
        /// <summary>
        /// Shared transaction handed to every query while set. When it is null,
        /// GravarDetalhesConfiguracao opens and owns a transaction of its own.
        /// </summary>
        private System.Data.Common.DbTransaction Transacao { get; set; }

        public SisLogConfigModulo() : this(null) { }
        
        public SisLogConfigModulo(IMelveLinDbContext dbContext) : base(dbContext) 
        {
            SisProcessoLog = new SisProcessoLogModulo(DbContext);
        }

        #region Obtenção das configurações
        /// <summary>
        /// Runs every read, and any default seeding, in one transaction, so an empty database is
        /// either fully seeded or left unchanged on failure.
        /// </summary>
        public SisLogConfigCompletaModel ObterConfiguracaoCompleta(int usuario)
        {
            Transacao = DbContext.BeginTrasaction();
            try
            {
                // Profiles are loaded first so that, on an empty database, the default profile
                // exists before the branch default that points at profile id 1 is written. The
                // branch query's join can then return that profile's description.
                var configuracoes = ObterDetalhesConfiguracao(usuario);
                var completa = new SisLogConfigCompletaModel();
                completa.ConfiguracoesEspeciais = ObterConfiguracoesEspeciais();
                completa.ConfiguracoesPorFilial = ObterConfiguracoesPorFilial(usuario, true);
                completa.ConfiguracoesPorProcesso = ObterConfiguracoesPorProcesso();
                completa.DetalhesConfiguracao = configuracoes;
                completa.PermissoesUsuario = ObterPermissoesUsuario(usuario);

                // GravarDetalhesConfiguracao sees Transacao already set during this call, so it
                // leaves the commit to this line.
                DbContext.CommitTransaction();

                return completa;
            }
            catch (System.Exception)
            {
                DbContext.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Permissions are computed from the user code alone. Creating needs usuario &gt;= 0, while
        /// editing and deleting are always allowed. For example, user -1 cannot insert a new row
        /// but can update an existing one.
        /// </summary>
        private SisLogPermissoesUsuarioModel ObterPermissoesUsuario(int usuario)
        {
            return new SisLogPermissoesUsuarioModel()
            {
                PermiteCriarConfiguracao = (usuario >= 0) ? true : false,
                PermiteEditarConfiguracao = true,
                PermiteExcluirConfiguracao = true
            };
        }
        /// <summary>
        /// Each row's CONFIG_RETENCAO column holds a JSON list of per-severity retention days. It
        /// is deserialized into the typed list returned to callers.
        /// </summary>
        private List<SisLogConfigBaseModel> ObterDetalhesConfiguracao(int usuario)
        {
            var query = @"SELECT ID Id, DESCRICAO Descricao, CONFIG_RETENCAO Configuracao FROM SIS_LOG_CONFIG_RETENCAO ORDER BY ID";
            var detalhes = DbContext.ObterLista<SisLogConfigModel>(query, null, Transacao);

            // An empty table is seeded with the 30-day default profile, so callers always get at
            // least one profile.
            if (detalhes == null || detalhes.Count == 0)
            {
                // The seeded rows come back in the same raw JSON row form as the query, so the
                // loop below handles both paths alike.
                detalhes = GravarDetalhesConfiguracaoPadrao(usuario);
            }

            var retorno = new List<SisLogConfigBaseModel>();
            foreach (var linha in detalhes)
            {
                retorno.Add(new SisLogConfigBaseModel()
                {
                    Id = linha.Id,
                    Descricao = linha.Descricao,
                    Configuracao = JsonConvert.DeserializeObject<List<SisLogConfigDiasRetencaoModel>>(linha.Configuracao)
                });
            }
            return retorno;
        }

        /// <summary>
        /// Builds the default profile, saves it to get its id, then re-serializes its days into the
        /// raw row shape that ObterDetalhesConfiguracao expects.
        /// </summary>
        private List<SisLogConfigModel> GravarDetalhesConfiguracaoPadrao(int usuario)
        {
            var padrao = new SisLogConfigBaseModel() { Descricao = "Padrão 30 dias", Configuracao = CriaDetalhesPadrao() };
            padrao.Id = GravarDetalhesConfiguracao(padrao, usuario);
            return new List<SisLogConfigModel>() { new SisLogConfigModel() { Id = padrao.Id.Value, Descricao = padrao.Descricao, Configuracao = JsonConvert.SerializeObject(padrao.Configuracao) } };
        }

        /// <summary>
        /// Upserts a profile and returns its id. A profile without an id is always inserted under
        /// the next free id. A write failure is rethrown as a BeltaroException carrying the
        /// original message.
        /// </summary>
        public int GravarDetalhesConfiguracao(SisLogConfigBaseModel configuracao, int usuario)
        {
            var criou = false;
            // A null Id makes this false without querying, so the INSERT branch is chosen.
            var existe = ExisteConfiguracaoDetalhes(configuracao.Id);
            var permissoes = ObterPermissoesUsuario(usuario);
            // Creating a new row needs create permission and changing an existing one needs edit
            // permission. The same pattern repeats in the other Gravar methods.
            if ((!permissoes.PermiteCriarConfiguracao && !existe) || (!permissoes.PermiteEditarConfiguracao && existe))
            {
                throw new BeltaroParametrosRequestInvalidos("O usuário não possui permissão para gravar a configuração solicitada");
            }

            // Rejects the profile if any severity keeps details longer than the log itself. For
            // example, log 30 days with details 45 days is refused, while 30 and 30 passes.
            if (configuracao.Configuracao.FindAll(x => x.DiasRetencaoDetalhes > x.DiasRetencaoLog).Count > 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Configuração inválida: não é possível solicitar a retenção de detalhes por um período maior do que a retenção dos logs");
            }

            var sql = (existe)
                ? "UPDATE SIS_LOG_CONFIG_RETENCAO SET DESCRICAO = :Descricao, CONFIG_RETENCAO = :Configuracao WHERE ID = :Id"
                : "INSERT INTO SIS_LOG_CONFIG_RETENCAO (ID, DESCRICAO, CONFIG_RETENCAO) VALUES (:Id, :Descricao, :Configuracao)";

            // The id is assigned only after the UPDATE/INSERT choice, so a profile that arrived
            // without an id still takes the INSERT path.
            if (!configuracao.Id.HasValue)
            {
                configuracao.Id = AchaProximoIdDeDetalhes();
            }

            // Opens a transaction only when no caller's transaction is active. The criou flag then
            // limits commit, rollback and reset to the transaction this call owns.
            if (Transacao == null)
            {
                criou = true;
                Transacao = DbContext.BeginTrasaction();
            }
            try
            {
                // The JSON text is wrapped as a CLOB parameter, since the serialized list can
                // exceed ordinary string column limits.
                DbContext.Execute(sql, new { configuracao.Id, configuracao.Descricao, Configuracao = new DbContextClobParameter(JsonConvert.SerializeObject(configuracao.Configuracao)) }, Transacao);
                SisLogSingleton.GravarLogAsync(new SisLogBaseModel
                {
                    Descricao = $"Gravando configuração de detalhes de retenção de logs: {JsonConvert.SerializeObject(configuracao)}",
                    Processo = EnumListaProcessos.SisLog,
                    Operacao = (int)EnumListaOperacoesSisLog.Configuracao,
                    Usuario = usuario
                }, EnumListaSeveridades.Informacao);
                if (criou)
                    DbContext.CommitTransaction(Transacao);
            }
            catch (System.Exception ex)
            {
                if (criou)
                    DbContext.RollbackTransaction(Transacao);
                throw new BeltaroException($"Erro ao gravar configurações de log: {ex.Message}");
            }
            finally
            {
                // Clearing only an owned transaction keeps an outer caller's Transacao alive for
                // its remaining queries.
                if (criou)
                    Transacao = null;
            }

            return configuracao.Id.Value;
        }

        private bool ExisteConfiguracaoDetalhes(int? id)
        {
            // Stays null unless an id is given and a matching row is found, so the result is true
            // only for an existing id.
            int? carro = null;
            if (id.HasValue)
            {
                var diesel = "SELECT ID FROM SIS_LOG_CONFIG_RETENCAO WHERE ID = :id";
                carro = DbContext.ObterScalar<int?>(diesel, new { id }, Transacao);
            }
            return carro.HasValue;
        }

        /// <summary>
        /// Next id is the table maximum plus one. COALESCE makes an empty table yield 1, and ids 1
        /// and 3 yield 4.
        /// </summary>
        private int AchaProximoIdDeDetalhes()
        {
            var curva = "SELECT COALESCE(MAX(ID), 0) FROM SIS_LOG_CONFIG_RETENCAO";
            // The read runs inside Transacao, so rows inserted earlier in the same transaction are
            // counted.
            return DbContext.ObterScalar<int>(curva, null, Transacao)+1;
        }

        /// <summary>
        /// One entry per severity, each keeping logs 30 days and details 15 days, which satisfies
        /// the details-not-longer-than-log rule. Distinct ensures enum members sharing a value
        /// produce a single entry.
        /// </summary>
        private List<SisLogConfigDiasRetencaoModel> CriaDetalhesPadrao()
        {
            var retorno = new List<SisLogConfigDiasRetencaoModel>();
            foreach (EnumListaSeveridades severidade in System.Enum.GetValues(typeof(EnumListaSeveridades)).Cast<EnumListaSeveridades>().Distinct())
            {
                retorno.Add(new SisLogConfigDiasRetencaoModel() { Severidade = severidade, DiasRetencaoLog = 30, DiasRetencaoDetalhes = 15 });
            }
            return retorno;
        }

        private List<SisProcessoLogModel> ObterConfiguracoesPorProcesso()
        {
            return SisProcessoLog.ObterListaDeProcessos(Transacao);
        }

        /// <summary>
        /// When nothing is found it seeds the branch default and reads again once. Passing false on
        /// the second call stops the recursion even if the table is still empty.
        /// </summary>
        private List<SisLogConfigFilialModel> ObterConfiguracoesPorFilial(int usuario, bool gravarPadraoSeFalhar = true)
        {
            var query = @"SELECT SP.EMPRESA Empresa,
                        SP.REVENDA Revenda, 
                        SP.MAXIMO_NUMERO_REGISTROS MaximoNumeroRegistros,
                        SP.CONFIG_RETENCAO_PADRAO ConfigRetencao, 
                        CASE SP.CONFIG_RETENCAO_PADRAO WHEN NULL THEN ''
		                    ELSE SC.DESCRICAO 
                            END NomeConfiguracao,
                        SP.CONFIG_ADICIONAL ConfigAdicional
                    FROM SIS_LOG_PARAMETRO_PADRAO SP
                    LEFT OUTER JOIN SIS_LOG_CONFIG_RETENCAO SC ON (SP.CONFIG_RETENCAO_PADRAO = SC.ID)";
            // The LEFT JOIN keeps branch rows whose profile id matches no profile, with a null
            // profile description.
            var retorno = DbContext.ObterLista<SisLogConfigFilialModel>(query, null, Transacao);

            if ((retorno == null || retorno.Count == 0) && gravarPadraoSeFalhar)
            {
                GravarConfiguracaoPadraoParaFiliais(usuario);
                retorno = ObterConfiguracoesPorFilial(usuario, false);
            }

            return retorno;
        }

        private void GravarConfiguracaoPadraoParaFiliais(int usuario)
        {
            // Empresa -1 with Revenda -1 is the entry for all branches without their own setting,
            // as ObterListaEmpresas labels it. It uses profile 1, the id the seeded default
            // profile gets on an empty table.
            var padrao = new SisLogConfigFilialModel() { ConfigRetencao = 1, Empresa = -1, Revenda = -1, MaximoNumeroRegistros = 999999 };
            GravarConfiguracaoFilial(padrao, usuario);
        }

        /// <summary>
        /// Upserts a branch setting keyed by empresa and revenda. ExisteConfiguracaoFilial also
        /// validates the pair and throws for unknown branches.
        /// </summary>
        public void GravarConfiguracaoFilial(SisLogConfigFilialModel configuracao, int usuario)
        {
            var existe = ExisteConfiguracaoFilial(configuracao.Empresa, configuracao.Revenda);
            var permissoes = ObterPermissoesUsuario(usuario);
            if ((!permissoes.PermiteCriarConfiguracao && !existe) || (!permissoes.PermiteEditarConfiguracao && existe))
            {
                throw new BeltaroParametrosRequestInvalidos("O usuário não possui permissão para gravar a configuração solicitada");
            }

            var sql = (existe)
                ? @"UPDATE SIS_LOG_PARAMETRO_PADRAO 
                    SET MAXIMO_NUMERO_REGISTROS = :MaximoNumeroRegistros, CONFIG_RETENCAO_PADRAO = :ConfigRetencao, CONFIG_ADICIONAL = :ConfigAdicional
                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda"
                : @"INSERT INTO SIS_LOG_PARAMETRO_PADRAO (EMPRESA, REVENDA, MAXIMO_NUMERO_REGISTROS, CONFIG_RETENCAO_PADRAO, CONFIG_ADICIONAL) 
                    VALUES (:Empresa, :Revenda, :MaximoNumeroRegistros, :ConfigRetencao, :ConfigAdicional)";
            // The model itself is the parameter object, so its property names must match the
            // :Empresa, :Revenda and other placeholders.
            DbContext.Execute(sql, configuracao, Transacao);
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = "Gravando configuração de retenção de logs por filial: " + JsonConvert.SerializeObject(configuracao),
                Processo = EnumListaProcessos.SisLog,
                Operacao = (int)EnumListaOperacoesSisLog.Configuracao,
                Usuario = usuario
            }, EnumListaSeveridades.Informacao);
        }

        /// <summary>
        /// Returns true when a setting row exists. It returns false when the pair may be inserted
        /// and throws otherwise. The pairs -1/-1 and 0/0 are accepted without checking GER_REVENDA.
        /// </summary>
        private bool ExisteConfiguracaoFilial(int empresa, int revenda)
        {
            var query = "SELECT EMPRESA FROM SIS_LOG_PARAMETRO_PADRAO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            int? encontrado = DbContext.ObterScalar<int?>(query, new { empresa, revenda }, Transacao);
            if (encontrado.HasValue)
                return true;

            if ((empresa == -1 && revenda == -1) || (empresa == 0 && revenda == 0))
                return false;

            // A revenda of -1 or 0 stands for the whole company, so only the company must exist.
            // For example, 5/0 with any GER_REVENDA row for company 5 returns false and leads to
            // an INSERT.
            if (revenda == -1 || revenda == 0)
            {
                query = "SELECT EMPRESA FROM GER_REVENDA WHERE EMPRESA = :empresa";
                encontrado = DbContext.ObterScalar<int?>(query, new { empresa }, Transacao);
                if (encontrado.HasValue)
                    return false;
            }
            else
            {
                // A concrete revenda must exist under that company in GER_REVENDA, or the method
                // falls through to the exception.
                query = "SELECT EMPRESA FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda";
                encontrado = DbContext.ObterScalar<int?>(query, new { empresa, revenda }, Transacao);
                if (encontrado.HasValue)
                    return false;
            }

            throw new BeltaroParametrosRequestInvalidos($"A combinação {empresa}.{revenda} não é uma opção válida para o código de filial");
        }

        /// <summary>
        /// The LEFT JOIN keeps overrides whose process has no SIS_PROCESSO_LOG row, leaving
        /// NomeProcesso null.
        /// </summary>
        private List<SisLogConfigRetencaoEspecialModel> ObterConfiguracoesEspeciais()
        {
            var query = @"SELECT SR.EMPRESA Empresa,
                        SR.REVENDA Revenda,
                        SR.PROCESSO Processo,
                        SP.DESCRICAO NomeProcesso, 
                        SR.SEVERIDADE Severidade, 
                        SR.DIAS_RETER_LOG DiasRetencaoLog,
                        SR.DIAS_RETER_DETALHES DiasRetencaoDetalhes
                    FROM SIS_LOG_RETENCAO_ESPECIAL SR
                    LEFT OUTER JOIN SIS_PROCESSO_LOG SP ON (SP.PROCESSO = SR.PROCESSO)";
            var retorno = DbContext.ObterLista<SisLogConfigRetencaoEspecialModel>(query, null, Transacao);
            foreach (var linha in retorno)
            {
                // Each row also gets the name from SisProcessoLog.IdentificaProcesso for its
                // process code, alongside the stored description.
                linha.NomeOriginalDoProcesso = SisProcessoLog.IdentificaProcesso(linha.Processo);
            }

            return retorno;
        }

        /// <summary>
        /// Upserts one override keyed by branch, process and severity. The same
        /// details-not-longer-than-log rule applies as for profiles, but to a single pair of day
        /// counts.
        /// </summary>
        public void GravarConfiguracaoEspecial(SisLogConfigRetencaoEspecialModel configuracao, int usuario)
        {
            var existe = ExisteConfiguracaoEspecial(configuracao.Empresa, configuracao.Revenda, configuracao.Processo, configuracao.Severidade);
            var permissoes = ObterPermissoesUsuario(usuario);
            if ((!permissoes.PermiteCriarConfiguracao && !existe) || (!permissoes.PermiteEditarConfiguracao && existe))
            {
                throw new BeltaroParametrosRequestInvalidos("O usuário não possui permissão para gravar a configuração solicitada");
            }

            if (configuracao.DiasRetencaoDetalhes > configuracao.DiasRetencaoLog)
            {
                throw new BeltaroParametrosRequestInvalidos("Configuração inválida: não é possível solicitar a retenção de detalhes por um período maior do que a retenção dos logs");
            }

            var sql = (existe)
                ? @"UPDATE SIS_LOG_RETENCAO_ESPECIAL 
                    SET DIAS_RETER_LOG = :DiasRetencaoLog, DIAS_RETER_DETALHES = :DiasRetencaoDetalhes
                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND PROCESSO = :Processo AND SEVERIDADE = :Severidade"
                : @"INSERT INTO SIS_LOG_RETENCAO_ESPECIAL (EMPRESA, REVENDA, PROCESSO, SEVERIDADE, DIAS_RETER_LOG, DIAS_RETER_DETALHES) 
                    VALUES (:Empresa, :Revenda, :Processo, :Severidade, :DiasRetencaoLog, :DiasRetencaoDetalhes)";
            DbContext.Execute(sql, configuracao, Transacao);
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = "Gravando configuração especial de retenção de logs: " + JsonConvert.SerializeObject(configuracao),
                Processo = EnumListaProcessos.SisLog,
                Operacao = (int)EnumListaOperacoesSisLog.Configuracao,
                Usuario = usuario
            }, EnumListaSeveridades.Informacao);
        }

        /// <summary>
        /// Unlike the branch check, this one has no shortcut for -1 or 0 codes. A new override is
        /// accepted only for an empresa and revenda pair found in GER_REVENDA.
        /// </summary>
        private bool ExisteConfiguracaoEspecial(int empresa, int revenda, EnumListaProcessos processo, EnumListaSeveridades severidade)
        {
            var query = "SELECT EMPRESA FROM SIS_LOG_RETENCAO_ESPECIAL WHERE EMPRESA = :empresa AND REVENDA = :revenda AND PROCESSO = :processo AND SEVERIDADE = :severidade";
            int? encontrado = DbContext.ObterScalar<int?>(query, new { empresa, revenda, processo, severidade }, Transacao);
            if (encontrado.HasValue)
                return true;

            query = "SELECT EMPRESA FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            encontrado = DbContext.ObterScalar<int?>(query, new { empresa, revenda }, Transacao);
            if (encontrado.HasValue)
                return false;

            throw new BeltaroParametrosRequestInvalidos($"A combinação {empresa}.{revenda} não é uma opção válida para o código de filial");
        }

        /// <summary>
        /// Upserts a process setting. The existence check goes through SisProcessoLog with the
        /// shared transaction, so rows written earlier in the same transaction are seen.
        /// </summary>
        public void GravarConfiguracaoProcesso(SisProcessoLogModel configuracao, int usuario)
        {
            var existe = SisProcessoLog.ExisteProcessoGravado(configuracao.Processo, Transacao);

            var permissoes = ObterPermissoesUsuario(usuario);
            if ((!permissoes.PermiteCriarConfiguracao && !existe) || (!permissoes.PermiteEditarConfiguracao && existe))
            {
                throw new BeltaroParametrosRequestInvalidos("O usuário não possui permissão para gravar a configuração solicitada");
            }

            var sql = (existe)
                ? @"UPDATE SIS_PROCESSO_LOG 
                    SET DESCRICAO = :Descricao, 
                        CONFIG_RETENCAO_PADRAO = :ConfiguracaoRetencao, 
                        GRAVAR_DEBUG = :GravaDebug,
                        CONFIG_ADICIONAL = :ConfiguracaoAdicional
                    WHERE PROCESSO = :Processo"
                : @"INSERT INTO SIS_PROCESSO_LOG (PROCESSO, DESCRICAO, CONFIG_RETENCAO_PADRAO, GRAVAR_DEBUG, CONFIG_ADICIONAL) 
                    VALUES (:Processo, :Descricao, :ConfiguracaoRetencao, :GravaDebug, :ConfiguracaoAdicional)";
            DbContext.Execute(sql, configuracao, Transacao);
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = "Gravando configuração de retenção de logs por processo: " + JsonConvert.SerializeObject(configuracao),
                Processo = EnumListaProcessos.SisLog,
                Operacao = (int)EnumListaOperacoesSisLog.Configuracao,
                Usuario = usuario
            }, EnumListaSeveridades.Informacao);
        }
        #endregion

        #region Obtenção de listas
        /// <summary>
        /// Lists the companies offered for selection, with a description built in SQL. The string
        /// concatenation syntax depends on whether the database is Oracle.
        /// </summary>
        public List<SisLogListaBase> ObterListaEmpresas(int usuario, bool especial)
        {
            string query;
            string descEmpresa = DbContext.IsOracle() ? "'Logs da Empresa ' || CAST(EMPRESA AS VARCHAR2(6))" : "'Logs da Empresa ' + CAST(EMPRESA AS VARCHAR(6))";
            var modulo = new SisLogApoioModulo();
            // Only users whose group is 0 see every company. Other users see only the companies
            // present in their GER_USUARIO_MENU rows.
            if (modulo.GrupoDoUsuario(usuario) != 0)
            {
                query = "SELECT EMPRESA Valor, " + descEmpresa + " AS Descricao FROM GER_EMPRESA WHERE EMPRESA IN(SELECT DISTINCT EMPRESA FROM GER_USUARIO_MENU WHERE USUARIO = :usuario) ";
            }
            else
            {
                query = "SELECT EMPRESA Valor, " + descEmpresa + " AS Descricao FROM GER_EMPRESA ";
            }
            if (!especial)
            {
                // Adds the pseudo-entries 0 and -1 for branch settings. Selecting them from
                // GER_USUARIO filtered by the user yields one row each, and only when that user
                // exists.
                query += "UNION SELECT 0 AS Valor, 'Eventos que não dependem do código da filial' AS Descricao FROM GER_USUARIO WHERE USUARIO = :usuario " +
                    "UNION SELECT -1 AS Valor, 'Todas as filiais que não possuem configuração definida' AS Descricao FROM GER_USUARIO WHERE USUARIO = :usuario ";
            }
            query += "ORDER BY Valor";

            return DbContext.ObterLista<SisLogListaBase>(query, new { usuario });
        }

        /// <summary>
        /// Codes -1 and 0 are pseudo-companies with a single fixed entry, so they return without
        /// querying.
        /// </summary>
        public List<SisLogListaBase> ObterListaRevendas(int empresa, int usuario)
        {
            var retorno = new List<SisLogListaBase>();
            switch (empresa)
            {
                case -1:
                    retorno.Add(new SisLogListaBase() { Valor = -1, Descricao = "Todas as filiais que não possuem configuração definida" });
                    return retorno;

                case 0:
                    retorno.Add(new SisLogListaBase() { Valor = 0, Descricao = "Eventos que não dependem do código da filial" });
                    return retorno;

                default:
                    break;
            }

            // Real revendas are listed along with pseudo-entries 0 and -1 for the company. The
            // pseudo-entries come from GER_REVENDA, so they appear only when the company has at
            // least one revenda. For example, empresa 7 with revendas 1 and 2 gives -1, 0, 1 and
            // 2.
            var query = @$"SELECT GR.REVENDA Valor, COALESCE(GR.NOME_FANTASIA, GR.RAZAO_SOCIAL) Descricao FROM GER_REVENDA GR WHERE GR.EMPRESA = :empresa
                        UNION SELECT 0 AS Valor, 'Todos os eventos da Empresa {empresa} que não dependem da Revenda' AS Descricao FROM GER_REVENDA WHERE EMPRESA = :empresa
                        UNION SELECT -1 AS Valor, 'Todas as revendas da Empresa {empresa} que não possuem configuração definida' AS Descricao FROM GER_REVENDA WHERE EMPRESA = :empresa
                    ORDER BY Valor";
            return DbContext.ObterLista<SisLogListaBase>(query, new { empresa, usuario });
        }
        #endregion

        #region Exclusão de registros
        /// <summary>
        /// Shared guard for all deletions. It throws before any SQL runs when delete permission is
        /// missing.
        /// </summary>
        private void VerificaPermissaoParaExcluir(int usuario)
        {
            var permissoes = ObterPermissoesUsuario(usuario);
            if (!permissoes.PermiteExcluirConfiguracao)
            {
                throw new BeltaroParametrosRequestInvalidos("Usuário não possui permissão para excluir a configuração desejada");
            }
        }

        public string ExcluirConfiguracaoFilial(int empresa, int revenda, int usuario)
        {
            VerificaPermissaoParaExcluir(usuario);

            // The -1/-1 row is the fallback for every branch without its own setting, so it can
            // never be deleted.
            if (empresa == -1 && revenda == -1)
            {
                throw new BeltaroParametrosRequestInvalidos("Não é possível excluir a configuração default (usada por todas as filiais que não possuem configuração definida)");
            }

            var query = "DELETE FROM SIS_LOG_PARAMETRO_PADRAO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            DbContext.Execute(query, new { empresa, revenda });

            var retorno = "Configuração excluída com sucesso";
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = "Excluindo configuração de retenção de logs por filial: " + retorno,
                Processo = EnumListaProcessos.SisLog,
                Operacao = (int)EnumListaOperacoesSisLog.Configuracao,
                Usuario = usuario,
                Empresa = empresa,
                Revenda = revenda
            }, EnumListaSeveridades.Informacao);
            return retorno;
        }

        /// <summary>
        /// Deletes a process setting, or resets it to defaults when the process is still
        /// referenced. Either way the work runs in one transaction.
        /// </summary>
        public string ExcluirConfiguracaoProcesso(EnumListaProcessos processo, int usuario)
        {
            VerificaPermissaoParaExcluir(usuario);

            var retorno = "Falha ao tentar excluir o processo";
            try
            {
                // Assigning Transacao before the reference check makes the nested
                // GravarConfiguracaoProcesso call run its queries in this same transaction.
                Transacao = DbContext.BeginTrasaction();
                var utilizacoes = SisProcessoLog.VerificaReferenciasParaTabelaProcesso(processo, Transacao);
                if (utilizacoes > 0)
                {
                    // A referenced process keeps its row and is rewritten with its enum
                    // description and GravaDebug 'N'. No retention profile is set.
                    GravarConfiguracaoProcesso(new SisProcessoLogModel() { Descricao = processo.ObterDescricao(), GravaDebug = 'N', Processo = (int)processo }, usuario);
                    retorno = "Configuração do processo redefinida para o valor padrão";
                }
                else
                {
                    var query = "DELETE FROM SIS_PROCESSO_LOG WHERE PROCESSO = :processo";
                    DbContext.Execute(query, new { processo }, Transacao);
                    retorno = "Configuração excluída com sucesso";
                }
                DbContext.CommitTransaction(Transacao);
            }
            catch (System.Exception)
            {
                DbContext.RollbackTransaction(Transacao);
                throw;
            }

            // The audit entry is written only after a successful commit. A failure rethrows before
            // reaching it.
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = $"Excluindo configuração de retenção de logs por processo ({processo}): " + retorno,
                Processo = EnumListaProcessos.SisLog,
                Operacao = (int)EnumListaOperacoesSisLog.Configuracao,
                Usuario = usuario
            }, EnumListaSeveridades.Informacao);
            return retorno;
        }

        public string ExcluirConfiguracaoEspecial(int empresa, int revenda, EnumListaProcessos processo, EnumListaSeveridades severidade, int usuario)
        {
            VerificaPermissaoParaExcluir(usuario);

            var query = "DELETE FROM SIS_LOG_RETENCAO_ESPECIAL WHERE EMPRESA = :empresa AND REVENDA = :revenda AND PROCESSO = :processo AND SEVERIDADE = :severidade";
            DbContext.Execute(query, new { empresa, revenda, processo, severidade });

            var retorno = "Configuração excluída com sucesso";
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = $"Excluindo configuração especial de retenção de logs (filial = {empresa}.{revenda}, processo = {processo} e severidade = {severidade}): " + retorno,
                Processo = EnumListaProcessos.SisLog,
                Operacao = (int)EnumListaOperacoesSisLog.Configuracao,
                Usuario = usuario,
                Empresa = empresa,
                Revenda = revenda
            }, EnumListaSeveridades.Informacao);
            return retorno;
        }

        /// <summary>
        /// A profile is deleted only when no branch or process setting points at it.
        /// </summary>
        public string ExcluirConfiguracaoDetalhes(int id, int usuario)
        {
            VerificaPermissaoParaExcluir(usuario);
            if (VerificaUsoDaConfiguracaoDetalhes(id) > 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Não é possível excluir uma configuração que esteja em uso");
            }

            var query = "DELETE FROM SIS_LOG_CONFIG_RETENCAO WHERE ID = :id";
            DbContext.Execute(query, new { id });

            var retorno = "Configuração excluída com sucesso";
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Descricao = $"Excluindo configuração de detalhes de retenção de logs (id = {id}): " + retorno,
                Processo = EnumListaProcessos.SisLog,
                Operacao = (int)EnumListaOperacoesSisLog.Configuracao,
                Usuario = usuario
            }, EnumListaSeveridades.Informacao);
            return retorno;
        }

        /// <summary>
        /// Adds up references from both tables. For example, 2 branch rows and 1 process row give
        /// 3, which blocks deletion.
        /// </summary>
        private int VerificaUsoDaConfiguracaoDetalhes(int id)
        {
            var retorno = 0;
            var query = "SELECT COUNT(*) FROM SIS_LOG_PARAMETRO_PADRAO WHERE CONFIG_RETENCAO_PADRAO = :id";
            retorno += DbContext.ObterScalar<int>(query, new { id });

            query = "SELECT COUNT(*) FROM SIS_PROCESSO_LOG WHERE CONFIG_RETENCAO_PADRAO = :id";
            retorno += DbContext.ObterScalar<int>(query, new { id });

            return retorno;
        }
        #endregion
    }
}
