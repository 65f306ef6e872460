/*
 * Maintains the NIS_RECALL table of recall entries keyed by the pair (CHASSI, COD_PFP), with reads
 * for listing and single-row lookup and two ways of loading data. Row by row, BuscaInsereRegistro
 * reactivates or inserts one entry and stamps DTA_ATUALIZACAO, and InativaRegistrosAntigos then
 * switches off active rows whose stamp differs from a given one. In bulk from the NIS_RECALL_TMP
 * staging table, AtualizaNisRecallTmp refreshes rows whose key already exists and
 * InsereNisRecallTmp adds the keys that are missing. Every method runs on the inherited DbContext
 * and accepts an optional transaction, so a caller can group a whole load into one unit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    public class NisRecallModulo : BaseModulo
    {
        public NisRecallModulo() : this(null) { }
        public NisRecallModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Builds the SELECT from optional filters. The fixed WHERE 1 = 1 lets each active filter
        /// be appended as " AND ..." without tracking which one comes first. A null flag or date,
        /// or a null or empty plate or chassis, leaves that filter out, so a call with no arguments
        /// returns every row.
        /// </summary>
        public List<RetornoRecallUpdateItemModel> ObterListaRecall(bool? ativo = null, DateTime? dtInicio = null, DateTime? dtFim = null, string placa = "", string chassi = "", IDbTransaction transaction = null)
        {
            var query = @"
                            SELECT 
                                ID          Id,
                                ATIVO       AtivoDB,
                                MONTADORA   Montadora,
                                CHASSI      Chassi,
                                PLACA       Placa,
                                COD_MODELO  CodModelo,
                                NOME_MODELO NomeModelo,
                                NOME_VERSAO NomeVersao,
                                ANO_FAB     AnoFabricacao,
                                ANO_MOD     AnoModelo,
                                ANO_RECALL  AnoRecall,
                                COD_PFP     CdPfpRecall,
                                DESC_PFP    DescricaoRecall,
                                BOLETIM     Boletim,
                                EMPRESA     Empresa,
                                REVENDA     Revenda,
                                CONTATO     Contato
                            FROM
                                NIS_RECALL
                            WHERE
                                1 = 1
                            ";

            if (ativo.HasValue)
            {
                query += " AND ATIVO = :Ativo";
            }
            // Both date bounds compare only the year against ANO_RECALL, and both ends are
            // inclusive. Any two dates in the same year therefore select exactly that recall year,
            // whatever their month and day.
            if (dtInicio.HasValue)
            {
                query += " AND ANO_RECALL >= :DtInicio";
            }
            if (dtFim.HasValue)
            {
                query += " AND ANO_RECALL <= :DtFim";
            }
            if (!string.IsNullOrEmpty(placa))
            {
                query += " AND PLACA = :Placa";
            }
            if (!string.IsNullOrEmpty(chassi))
            {
                query += " AND CHASSI = :Chassi";
            }

            // All five values are sent even when the query does not use them. When ativo is null,
            // Ativo resolves to 'N', but it has no effect because no ATIVO filter was appended;
            // true maps to 'S' and false to 'N'. Dates become four-digit year strings through
            // ToString("yyyy").
            var parametros = new
            {
                Ativo = ativo.GetValueOrDefault() ? 'S' : 'N',
                DtInicio = dtInicio.HasValue ? dtInicio.Value.ToString("yyyy") : null,
                DtFim = dtFim.HasValue ? dtFim.Value.ToString("yyyy") : null,
                Placa = placa,
                Chassi = chassi
            };

            return DbContext.ObterLista<RetornoRecallUpdateItemModel>(query, parametros, transaction);
        }

        /// <summary>
        /// Fetches one entry by primary key and maps the same columns and aliases as
        /// ObterListaRecall. A change to one of the two column lists should be mirrored in the
        /// other.
        /// </summary>
        public RetornoRecallUpdateItemModel ObterRegistroNisRecall(int Id, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
                                ID          Id,
                                ATIVO       AtivoDB,
                                MONTADORA   Montadora,
                                CHASSI      Chassi,
                                PLACA       Placa,
                                COD_MODELO  CodModelo,
                                NOME_MODELO NomeModelo,
                                NOME_VERSAO NomeVersao,
                                ANO_FAB     AnoFabricacao,
                                ANO_MOD     AnoModelo,
                                ANO_RECALL  AnoRecall,
                                COD_PFP     CdPfpRecall,
                                DESC_PFP    DescricaoRecall,
                                BOLETIM     Boletim,
                                EMPRESA     Empresa,
                                REVENDA     Revenda,
                                CONTATO     Contato
					FROM NIS_RECALL 
					WHERE 
						ID = :Id";

            return DbContext.Obter<RetornoRecallUpdateItemModel>(query, new { Id }, transaction);
        }

        /// <summary>
        /// Deactivates every active row whose DTA_ATUALIZACAO differs from the given stamp and
        /// returns the number of affected rows. Rows that BuscaInsereRegistro stamped with the same
        /// value stay active, so a call after a load with that load's stamp leaves only the entries
        /// seen in it active. Rows with a null DTA_ATUALIZACAO fail the &lt;&gt; test in SQL and
        /// also stay active.
        /// </summary>
        public int InativaRegistrosAntigos(DateTime dtaAtualizacao, IDbTransaction transaction = null)
        {
            var query = @"UPDATE NIS_RECALL SET ATIVO = 'N' WHERE ATIVO = 'S' AND DTA_ATUALIZACAO <> :dtaAtualizacao";

            var parametros = new { dtaAtualizacao };

            return DbContext.Execute(query, parametros, transaction);
        }

        /// <summary>
        /// Upserts by the (CHASSI, COD_PFP) pair and returns the ID of the matched or newly
        /// inserted row.
        /// </summary>
        public int BuscaInsereRegistro(string montadora, string chassi, string placa, string codModelo, string nomeModelo, string nomeVersao,
                                       int anoFab, int anoMod, int anoRecall, string cdPfp, string descPfp, string boletim, DateTime dtaAtualizacao,
                                       IDbTransaction transaction = null)
        {
            var parametros = new { chassi, cdPfp };

            var id = this.DbContext.ObterScalar<int>("SELECT ID FROM NIS_RECALL WHERE CHASSI = :chassi AND COD_PFP = :cdPfp", parametros, transaction);

            // An existing match is only reactivated and restamped. On this branch the plate,
            // model, years, description and bulletin passed in are ignored.
            if (id > 0)
            {
                var parametrosUpdate = new { chassi, cdPfp, dtaAtualizacao };

                this.DbContext.Execute("UPDATE NIS_RECALL SET ATIVO = 'S', DTA_ATUALIZACAO = :dtaAtualizacao WHERE CHASSI = :chassi AND COD_PFP = :cdPfp",
                                        parametrosUpdate, transaction);
                return id;
            }

            // The ID comes from the NISRECALL_SEQ sequence, using the Oracle NEXTVAL syntax when
            // IsOracle is true and the NEXT VALUE FOR form otherwise. ATIVO always starts as 'S'.
            var sqlInsert = $@"
                        INSERT INTO NIS_RECALL
                            (ID,
                                ATIVO,
                                MONTADORA,
                                CHASSI,
                                PLACA,
                                COD_MODELO,
                                NOME_MODELO,
                                NOME_VERSAO,
                                ANO_FAB,
                                ANO_MOD,
                                ANO_RECALL,
                                COD_PFP,
                                DESC_PFP,
                                BOLETIM,
                                DTA_ATUALIZACAO)
                        VALUES 
                            ({(DbContext.IsOracle() ? "NISRECALL_SEQ.Nextval" : "next value for NISRECALL_SEQ")},
                                'S',
                                :montadora,
                                :chassi,
                                :placa,
                                :codModelo,
                                :nomeModelo,
                                :nomeVersao,
                                :anoFab,
                                :anoMod,
                                :anoRecall,
                                :cdPfp,
                                :descPfp,
                                :boletim,
                                :dtaAtualizacao)
                        ";

            var parametrosInsert = new { montadora,
                                            chassi,
                                            placa,
                                            codModelo,
                                            nomeModelo,
                                            nomeVersao,
                                            anoFab,
                                            anoMod,
                                            anoRecall,
                                            cdPfp,
                                            descPfp,
                                            boletim,
                                            dtaAtualizacao
            };

            DbContext.Execute(sqlInsert, parametrosInsert, transaction);

            // The insert does not hand back the generated ID, so the ID is read back by the same
            // chassis and PFP key within the same transaction.
            var sqlConsultaId = "SELECT ID FROM NIS_RECALL WHERE CHASSI = :chassi AND COD_PFP = :cdPfp";

            var paramConsultaId = new { chassi, cdPfp };

            return this.DbContext.ObterScalar<int>(sqlConsultaId, paramConsultaId, transaction);
        }
        /// <summary>
        /// Refreshes existing rows from the staging table. Only rows whose (CHASSI, COD_PFP)
        /// appears in NIS_RECALL_TMP are touched, and each gets DESC_PFP, BOLETIM, PLACA and
        /// DTA_ATUALIZACAO set to the maximum over that key's staging rows, plus ATIVO 'S'. MAX
        /// collapses several staging rows for one key into a single value; for example, staging
        /// plates 'A' and 'B' for the same key yield 'B'. Manufacturer, model and year columns keep
        /// their current values.
        /// </summary>
        public void AtualizaNisRecallTmp(IDbTransaction transaction = null)
        {
            var query = @"
                            update NIS_RECALL
                            set DESC_PFP = (select max(DESC_PFP)
                                            from NIS_RECALL_TMP NRT
			                                where NRT.CHASSI = NIS_RECALL.CHASSI
			                                and NRT.COD_PFP = NIS_RECALL.COD_PFP)
                                ,BOLETIM = (select max(BOLETIM)
                                            from NIS_RECALL_TMP NRT
			                                where NRT.CHASSI = NIS_RECALL.CHASSI
			                                and NRT.COD_PFP = NIS_RECALL.COD_PFP)
                                ,PLACA = (select max(PLACA)
                                            from NIS_RECALL_TMP NRT
			                                where NRT.CHASSI = NIS_RECALL.CHASSI
			                                and NRT.COD_PFP = NIS_RECALL.COD_PFP)
                                ,ATIVO = 'S'
                                ,DTA_ATUALIZACAO = (select max(DTA_ATUALIZACAO)
                                            from NIS_RECALL_TMP NRT
			                                where NRT.CHASSI = NIS_RECALL.CHASSI
			                                and NRT.COD_PFP = NIS_RECALL.COD_PFP)
                            where exists (select ID
                                            from NIS_RECALL_TMP NRT
			                                where NRT.CHASSI = NIS_RECALL.CHASSI
			                                and NRT.COD_PFP = NIS_RECALL.COD_PFP)
                            ";

            this.DbContext.Execute(query, null, transaction);
        }

        /// <summary>
        /// Adds one row for each staging key not yet present in NIS_RECALL and takes every column
        /// as the maximum over that key's staging rows, so duplicate staging rows never produce
        /// duplicate entries. AtualizaNisRecallTmp handles keys that already exist, and this method
        /// handles keys that do not.
        /// </summary>
        public void InsereNisRecallTmp(IDbTransaction transaction = null)
        {
            // ProximoNumeroModulo is run on NISRECALL_SEQ, with the same context and transaction,
            // before the insert draws IDs from that sequence.
            var proximoNumeroModulo = new ProximoNumeroModulo(this.DbContext, transaction);

            proximoNumeroModulo.AcharProximoNumeroSequence("NISRECALL_SEQ", 1, 99999999, 1);

            // The sequence value is taken in the outer SELECT over the grouped subquery, so each
            // inserted group gets its own ID.
            var query = @$"
                        INSERT INTO NIS_RECALL
                            (ID, ATIVO, MONTADORA, CHASSI, PLACA, COD_MODELO, NOME_MODELO, NOME_VERSAO, ANO_FAB, ANO_MOD, ANO_RECALL,
                            COD_PFP, DESC_PFP, BOLETIM, DTA_ATUALIZACAO)
                            select {(DbContext.IsOracle() ? "NISRECALL_SEQ.Nextval" : "next value for NISRECALL_SEQ")}, 'S', MONTADORA, CHASSI, PLACA, COD_MODELO, NOME_MODELO, NOME_VERSAO, ANO_FAB, ANO_MOD,
                                ANO_RECALL, COD_PFP, DESC_PFP, BOLETIM, DTA_ATUALIZACAO
                            from (select max(MONTADORA) MONTADORA, CHASSI, max(PLACA) PLACA, max(COD_MODELO) COD_MODELO, max(NOME_MODELO) NOME_MODELO,
                                    max(NOME_VERSAO) NOME_VERSAO, max(ANO_FAB) ANO_FAB, max(ANO_MOD) ANO_MOD, max(ANO_RECALL) ANO_RECALL, COD_PFP,
                                    max(DESC_PFP) DESC_PFP, max(BOLETIM) BOLETIM, max(DTA_ATUALIZACAO) DTA_ATUALIZACAO
                            from NIS_RECALL_TMP
                            where not exists (select ID
                                            from NIS_RECALL NRE
                                            where NRE.CHASSI = NIS_RECALL_TMP.CHASSI
			                                    and NRE.COD_PFP = NIS_RECALL_TMP.COD_PFP)
                            group by CHASSI, COD_PFP) NRT
                        ";

            this.DbContext.Execute(query, null, transaction);
        }
    }
}
