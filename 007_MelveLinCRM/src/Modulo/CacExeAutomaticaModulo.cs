/*
 * Creates, reads, updates and deletes rows of CAC_EXE_AUTOMATICA, each identified by the
 * three-part key EMPRESA, REVENDA and EXE_AUTOMATICA. Both reads reuse one base SELECT whose
 * column aliases match the model's property names, so the DbContext can map each row onto
 * CacExeAutomaticaModel. Writes bind the model's properties by name to the :Name placeholders.
 * Update and delete first load the current row through ObterCacExeAutomatica and throw if it is
 * absent. Every write then records a change log entry and returns a Portuguese success message.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using System.Collections.Generic;

namespace MelveLin.CRM.Modulo
{
    public class CacExeAutomaticaModulo : BaseModulo
    {
        #region [Get]
        /// <summary>
        /// Shared column list for both reads; each alias must match a CacExeAutomaticaModel
        /// property name, or that column will not reach the model.
        /// </summary>
        private static readonly string SqlBaseCacExeAutomatica = @" SELECT
                EMPRESA               Empresa,
                REVENDA               Revenda,
                EXE_AUTOMATICA        ExeAutomatica,
                DES_EXE_AUTOMATICA    DesExeAutomatica,
                PASTA_SELECAO         PastaSelecao,
                SELECAO               Selecao,
                TIPO_RESULTADO        TipoResultado,
                DIAS_EXECUCAO         DiasExecucao,
                ORIGEM_CONTATO        OrigemContato,
                DES_CONTATO           DesContato,
                TIPO_CONTATO          TipoContato,
                SUB_TIPO_CONTATO      SubTipoContato,
                ORIGEM_TRAFEGO        OrigemTrafego,
                FORMA_CONTATO         FormaContato,
                DEPARTAMENTO_CONTATO  DepartamentoContato,
                DIAS_VALIDADE_CONTATO DiasValidadeContato,
                ATIVO                 Ativo,
                DTA_ULTIMA_EXECUCAO   DtaUltimaExecucao
            FROM
                CAC_EXE_AUTOMATICA";

        /// <summary>
        /// Lists every row for one empresa/revenda pair, sorted by the full key so EXE_AUTOMATICA
        /// values come out in ascending order; the result is whatever list the DbContext returns
        /// when nothing matches.
        /// </summary>
        public List<CacExeAutomaticaModel> ObterListaCacExeAutomatica(int empresa, int revenda)
        {
            string sql = $@" {SqlBaseCacExeAutomatica}
                                WHERE 
                                    EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                ORDER BY EMPRESA, REVENDA, EXE_AUTOMATICA";

            return this.DbContext.ObterLista<CacExeAutomaticaModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Fetches the single row matching the full key; the update and delete methods rely on a
        /// missing row coming back as null, since they test for null to reject unknown keys.
        /// </summary>
        public CacExeAutomaticaModel ObterCacExeAutomatica(int empresa, int revenda, long exeAutomatica)
        {
            string sql = $@"  {SqlBaseCacExeAutomatica}
                                WHERE 
                                    EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND EXE_AUTOMATICA = :ExeAutomatica";

            return this.DbContext.Obter<CacExeAutomaticaModel>(sql, new { Empresa = empresa, Revenda = revenda, ExeAutomatica = exeAutomatica });
        }
        #endregion

        #region [Post]
        /// <summary>
        /// Inserts the model as given, including the caller-supplied EXE_AUTOMATICA, so the caller
        /// must choose a key that is not already in use.
        /// </summary>
        public string InserirCacExeAutomatica(CacExeAutomaticaModel cacExeAutomatica)
        {
            string sql = $@"
                    INSERT INTO CAC_EXE_AUTOMATICA (
                                EMPRESA,
                                REVENDA,
                                EXE_AUTOMATICA,
                                DES_EXE_AUTOMATICA,
                                PASTA_SELECAO,
                                SELECAO,
                                TIPO_RESULTADO,
                                DIAS_EXECUCAO,
                                ORIGEM_CONTATO,
                                DES_CONTATO,
                                TIPO_CONTATO,
                                SUB_TIPO_CONTATO,
                                ORIGEM_TRAFEGO,
                                FORMA_CONTATO,
                                DEPARTAMENTO_CONTATO,
                                DIAS_VALIDADE_CONTATO,
                                ATIVO,
                                DTA_ULTIMA_EXECUCAO)
                    VALUES (
                                :Empresa,
                                :Revenda,
                                :ExeAutomatica,
                                :DesExeAutomatica,
                                :PastaSelecao,
                                :Selecao,
                                :TipoResultado,
                                :DiasExecucao,
                                :OrigemContato,
                                :DesContato,
                                :TipoContato,
                                :SubTipoContato,
                                :OrigemTrafego,
                                :FormaContato,
                                :DepartamentoContato,
                                :DiasValidadeContato,
                                :Ativo,
                                :DtaUltimaExecucao)";

            // Overwrites any DtaUltimaExecucao the caller sent, so every new row starts with 1
            // January 1900; both date parts are 01, so the pt-Br day/month order gives the same
            // date either way.
            cacExeAutomatica.DtaUltimaExecucao = new DateTimeBeltaro("01/01/1900", "pt-Br").ToDateTime();

            // Runs after the date is set, because the model object itself is the parameter source
            // for the INSERT.
            this.DbContext.Execute(sql, cacExeAutomatica);

            // The log key joins the three key parts with dashes, e.g. empresa 1, revenda 2, exe 15
            // gives "1-2-15"; the same object is passed as both the old and new values because no
            // prior row exists. If Execute throws, this line is not reached.
            new FuncoesGerais().GravaLogAlteracao(cacExeAutomatica.Empresa, cacExeAutomatica.Revenda, "I", "CAC_EXE_AUTOMATICA",
                $"{cacExeAutomatica.Empresa}-{cacExeAutomatica.Revenda}-{cacExeAutomatica.ExeAutomatica}", cacExeAutomatica, cacExeAutomatica);

            return $"{"Seleções Para Execução Automática"} inserido(a) com sucesso!";
        }
        #endregion

        #region [Put]
        /// <summary>
        /// Replaces every non-key column with the model's values, including DTA_ULTIMA_EXECUCAO, so
        /// a caller that omits a field overwrites the stored value with it.
        /// </summary>
        public string AlterarCacExeAutomatica(CacExeAutomaticaModel cacExeAutomatica)
        {
            // Loads the stored row before updating, both to reject an unknown key and to keep the
            // previous values for the change log.
            CacExeAutomaticaModel cacExeAutomaticaDb = this.ObterCacExeAutomatica(cacExeAutomatica.Empresa, cacExeAutomatica.Revenda
                , cacExeAutomatica.ExeAutomatica);

            if (cacExeAutomaticaDb is null)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            // The key columns appear only in WHERE, so this method can never move a row to a
            // different key.
            string sql = $@"
                    UPDATE CAC_EXE_AUTOMATICA
                    SET
                        DES_EXE_AUTOMATICA    = :DesExeAutomatica,
                        PASTA_SELECAO         = :PastaSelecao,
                        SELECAO               = :Selecao,
                        TIPO_RESULTADO        = :TipoResultado,
                        DIAS_EXECUCAO         = :DiasExecucao,
                        ORIGEM_CONTATO        = :OrigemContato,
                        DES_CONTATO           = :DesContato,
                        TIPO_CONTATO          = :TipoContato,
                        SUB_TIPO_CONTATO      = :SubTipoContato,
                        ORIGEM_TRAFEGO        = :OrigemTrafego,
                        FORMA_CONTATO         = :FormaContato,
                        DEPARTAMENTO_CONTATO  = :DepartamentoContato,
                        DIAS_VALIDADE_CONTATO = :DiasValidadeContato,
                        ATIVO                 = :Ativo,
                        DTA_ULTIMA_EXECUCAO   = :DtaUltimaExecucao
                    WHERE
                        EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND EXE_AUTOMATICA = :ExeAutomatica";

            this.DbContext.Execute(sql, cacExeAutomatica);

            // Logs with code "A", passing the row read before the update as the old values and the
            // incoming model as the new ones.
            new FuncoesGerais().GravaLogAlteracao(cacExeAutomatica.Empresa, cacExeAutomatica.Revenda, "A", "CAC_EXE_AUTOMATICA",
                $"{cacExeAutomatica.Empresa}-{cacExeAutomatica.Revenda}-{cacExeAutomatica.ExeAutomatica}", cacExeAutomaticaDb, cacExeAutomatica);

            return $"{"Seleções Para Execução Automática"} alterado com sucesso!";
        }
        #endregion

        #region [Delete]
        /// <summary>
        /// Deletes the row matching the full key, or throws if no such row exists.
        /// </summary>
        public string ExcluirCacExeAutomatica(int empresa, int revenda, long exeAutomatica)
        {
            // Reads the row first so its values can still be written to the log after the DELETE
            // removes it.
            CacExeAutomaticaModel cacExeAutomaticaModel = this.ObterCacExeAutomatica(empresa, revenda, exeAutomatica);

            if (cacExeAutomaticaModel is null)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            var sql = $@"DELETE FROM CAC_EXE_AUTOMATICA
                            WHERE 
                                EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND EXE_AUTOMATICA = :ExeAutomatica";

            // Binds only the three key values, because the DELETE needs nothing else.
            this.DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, ExeAutomatica = exeAutomatica });

            // Logs with code "E", passing the deleted row as both the old and new values; the key
            // string has the same dash-joined form used by insert and update.
            new FuncoesGerais().GravaLogAlteracao(empresa, revenda, "E", "CAC_EXE_AUTOMATICA",
                $"{empresa}-{revenda}-{exeAutomatica}", cacExeAutomaticaModel, cacExeAutomaticaModel);

            return $"{"Seleções Para Execução Automática"} excluído(s) com sucesso!";
        }
        #endregion
    }
}
