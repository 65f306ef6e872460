/*
 * Manages SIS_PROCESSO_LOG, the table of processes that log entries belong to, and supplies the
 * option lists a log screen needs. Registering a process inserts its row and then, on the same
 * transaction, seeds its operations through SisOperacaoLogModulo, so the process and its
 * operations are written together. Other methods read back descriptions, the debug flag and the
 * retention configuration, check whether a process row exists, and count the rows in other tables
 * that refer to a process.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data.Common;
using System;
using System.Linq;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Results.SisLog;
using MelveLin.ExceptionManager;

namespace MelveLin.SisLog.Modulo
{
    public class SisProcessoLogModulo : BaseModulo
    {
        public SisProcessoLogModulo() : this(null)
        { }

        public SisProcessoLogModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        public SisLogConfiguraTelaPesquisaResult ObterConfiguracaoTelaConsulta(int usuario, bool telaDePesquisa)
        {
            try
            {

                return new SisLogConfiguraTelaPesquisaResult()
                {
                    Processos = telaDePesquisa ? ObterListaProcessos(usuario) : ObterListaProcessosCompleta(),
                    Severidades = new SisLogApoioModulo(DbContext).ObterListaSeveridades(),
                    VisualizaDetalhesExcecao = true,
                    VisualizaDetalhesIntegracao = true
                };

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            throw new BeltaroParametrosRequestInvalidos("Esse sistema ainda não possui suporte para operação neste sistema de logs");
        }
        private List<SisLogListaBase> ObterListaProcessosCompleta()
        {
            var lista = new List<SisLogListaBase>();
            // Distinct keeps one entry per numeric value, so enum members that share a value
            // produce a single row.
            foreach (var item in Enum.GetValues(typeof(EnumListaProcessos)).Cast<EnumListaProcessos>().Distinct())
            {
                lista.Add(new SisLogListaBase() { Valor = (int)item, Descricao = ((Enum)item).ObterDescricao() });
            }
            return lista;
        }
        
        private List<SisLogListaBase> ObterListaProcessos(int usuario)
        {
            var sql = @"SELECT PROCESSO Valor, DESCRICAO Descricao FROM SIS_PROCESSO_LOG UNION SELECT 0 Valor, 'Todos' Descricao FROM SIS_PROCESSO_LOG";
            return DbContext.ObterLista<SisLogListaBase>(sql, new { usuario });
        }

        /// <summary>
        /// The nullable result leaves room for a missing row or a null column, so callers must
        /// handle null apart from 'N'; rows created by GravaProcesso store 'N'.
        /// </summary>
        public char? VerificaSeProcessoGravaDebug(EnumListaProcessos processo, DbTransaction transacao)
        {
            var sql = @"SELECT GRAVAR_DEBUG FROM SIS_PROCESSO_LOG WHERE PROCESSO = :processo";
            return DbContext.ObterScalar<char?>(sql, new { processo }, transacao);
        }

        /// <summary>
        /// Registers a process with debug off. A process whose enum description is null or empty is
        /// refused before any insert, and a successful insert also seeds all of its operations
        /// through CriaRegistroProcesso.
        /// </summary>
        internal void GravaProcesso(EnumListaProcessos processo, DbTransaction transacao)
        {
            var descricaoProcesso = processo.ObterDescricao();
            if (!string.IsNullOrEmpty(descricaoProcesso))
            {
                var registro = new SisProcessoLogModel() { Processo = (int)processo, Descricao = descricaoProcesso,  GravaDebug = 'N' };
                CriaRegistroProcesso(registro, transacao);
            }
            else
            {
                throw new BeltaroParametrosRequestInvalidos($"Não existe processo definido para o código {(int)processo}");
            }
        }
        /// <summary>
        /// Builds the label from the enum only. For example, value 7 with description X gives
        /// "[7][X]".
        /// </summary>
        internal string IdentificaProcesso(EnumListaProcessos processo)
        {
            return $"[{(int)processo}][{processo.ObterDescricao()}]";
        }        
        /// <summary>
        /// Uses the same label format, but the description comes from SIS_PROCESSO_LOG, so it shows
        /// the stored name rather than the enum's.
        /// </summary>
        internal string IdentificaProcessoConfigurado(EnumListaProcessos processo)
        {
            var descProcesso = ObterNomeProcesso(processo);
            return $"[{(int)processo}][{descProcesso}]";
        }
                
        private string ObterNomeProcesso(EnumListaProcessos processo)
        {
            var sql = "SELECT DESCRICAO FROM SIS_PROCESSO_LOG WHERE PROCESSO = :Processo";
            return DbContext.ObterScalar<string>(sql, new { Processo = (int)processo });
        }

        /// <summary>
        /// The process row is inserted before the operations, and both use the same transaction. If
        /// the process has no operation enum mapped, GravarOperacoes throws after the process
        /// insert, and rolling back is left to the caller.
        /// </summary>
        private void CriaRegistroProcesso(SisProcessoLogModel registro, DbTransaction transacao)
        {
            var sql = @"INSERT INTO SIS_PROCESSO_LOG (PROCESSO, DESCRICAO, CONFIG_RETENCAO_PADRAO, GRAVAR_DEBUG, CONFIG_ADICIONAL) 
                        VALUES (:Processo, :Descricao, null, :GravaDebug, null)";

            DbContext.Execute(sql, registro, transacao);

            var processo = (EnumListaProcessos)registro.Processo;
            var operacoes = new SisOperacaoLogModulo(DbContext);
            operacoes.GravarOperacoes(processo, transacao);
        }

        /// <summary>
        /// Has three outcomes: a stored row gives true; no row but a code defined in
        /// EnumListaProcessos gives false, meaning the process can still be registered; any other
        /// code throws.
        /// </summary>
        internal bool ExisteProcessoGravado(int processo, DbTransaction transacao)
        {
            var sql = "SELECT PROCESSO FROM SIS_PROCESSO_LOG WHERE PROCESSO = :processo";
            if (DbContext.ObterScalar<int?>(sql, new { processo }, transacao) != null)
                return true;

            if (Enum.IsDefined(typeof(EnumListaProcessos), processo))
                return false;

            throw new BeltaroParametrosRequestInvalidos($"Não existe processo definido para o código {processo}");
        }

        /// <summary>
        /// The left join keeps processes that have no retention configuration, giving them a null
        /// ConfiguracaoRetencao.
        /// </summary>
        internal List<SisProcessoLogModel> ObterListaDeProcessos(DbTransaction transacao)
        {
            var sql = @"SELECT SP.PROCESSO Processo,
                        SP.DESCRICAO Descricao, 
                        SP.CONFIG_RETENCAO_PADRAO ConfiguracaoRetencao, 
                        CASE SP.CONFIG_RETENCAO_PADRAO WHEN NULL THEN ''
		                    ELSE SC.DESCRICAO 
                            END NomeConfiguracao,
                        SP.GRAVAR_DEBUG GravaDebug,
                        SP.CONFIG_ADICIONAL ConfiguracaoAdicional
                    FROM SIS_PROCESSO_LOG SP
                    LEFT OUTER JOIN SIS_LOG_CONFIG_RETENCAO SC ON (SP.CONFIG_RETENCAO_PADRAO = SC.ID)";

            var lista = DbContext.ObterLista<SisProcessoLogModel>(sql, transaction: transacao);
            foreach (var item in lista)
            {
                try
                {
                    // Casting an int to the enum never fails, so the catch only handles a failure
                    // inside IdentificaProcesso; in that case the stored description is used.
                    item.NomeOriginalDoProcesso = IdentificaProcesso((EnumListaProcessos)item.Processo);
                }
                catch
                {
                    item.NomeOriginalDoProcesso = item.Descricao; // caso não tenha um enum cadastrado 
                }
            }

            return lista;
        }
        /// <summary>
        /// COUNT(*) yields 0 when nothing matches, so the non-nullable int result is defined even
        /// for a process with no logs.
        /// </summary>
        internal int TotalLogsDoProcesso(EnumListaProcessos processo, DbTransaction transacao)
        {
            
            var sql = "SELECT COUNT(*) FROM SIS_LOG WHERE PROCESSO = :processo";
            return DbContext.ObterScalar<int>(sql, new { processo }, transacao);
        }

        /// <summary>
        /// Adds up the referencing rows across three tables. For example, 4 operations, 1 special
        /// retention and 0 logs give 5; a total of 0 means no row in those tables points at the
        /// process.
        /// </summary>
        internal int VerificaReferenciasParaTabelaProcesso(EnumListaProcessos processo, DbTransaction transacao)
        {
            var sql = "SELECT COUNT(*) FROM SIS_OPERACAO_LOG WHERE PROCESSO = :processo";
            var countReferencias = DbContext.ObterScalar<int>(sql, new { processo }, transacao);

            sql = "SELECT COUNT(*) FROM SIS_LOG_RETENCAO_ESPECIAL WHERE PROCESSO = :processo";
            countReferencias += DbContext.ObterScalar<int>(sql, new { processo }, transacao);

            sql = "SELECT COUNT(*) FROM SIS_LOG WHERE PROCESSO = :processo";
            countReferencias += DbContext.ObterScalar<int>(sql, new { processo }, transacao);

            return countReferencias;
        }
    }
}
