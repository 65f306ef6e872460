/*
 * Works out a fixed asset's status as of a given date. It gathers every dated event recorded for
 * the asset into one list: total write-off, write-off transfer, project, ongoing depreciation and
 * final depreciation. It then takes the status of the event that sorts last. A single method
 * builds the SQL, runs it through the inherited DbContext (optionally inside the caller's
 * transaction) and folds the rows into one character, keeping no state between calls.
 */
using System;
using System.Dynamic;
using System.Text;
using System.Data;

using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;
using MelveLin.Geral;
using MelveLin.DTO.Models.Contabilidade;

namespace MelveLin.Contabilidade.Modulo.AtivoFixo
{
    public class AfxBaixaModulo : BaseModulo, IAfxBaixaModulo
    {
        #region CONSTRUTORES
        public AfxBaixaModulo(IMelveLinDbContext dbContext = null)
            : base(dbContext)
        {
        }
        #endregion

        #region MÔDULOS
        #endregion

        #region PROPRIEDADES
        #endregion

        #region MÉTODOS

        /// <summary>
        /// Returns 'O' when nothing matches, and otherwise the Situacao of the last row of the
        /// ordered query. Only events dated on or before dtaMovimento count, so the same asset can
        /// report different statuses for different dates.
        /// </summary>
        public char ObterSituacaoBem(int empresa, int revenda, long bem, int agregado,
           DateTime dtaMovimento, IDbTransaction transaction = null)
        {
            StringBuilder executeSql = new StringBuilder();

            // Each branch tags its rows with a status letter and two priority columns. The first
            // branch's aliases name the columns for the whole UNION, so later branches must match
            // it in order and type. Project rows filter on AGREGADO = 0 rather than the agregado
            // argument, so a project on the main asset applies to every agregado. Final
            // depreciation rows ('D') take the date of a total write-off or 'BT' transfer in the
            // same period when one exists, and fall back to the depreciation date.
            executeSql.Append(@"SELECT CAST('B' AS CHAR(1)) Situacao,
                                      CAST(DTA_BAIXA AS DATE) DtaMovimento,
                                      CAST(0 AS NUMERIC) Prioridade1,
                                      CAST(1 AS NUMERIC) Prioridade2,
                                      DTA_PROCESSAMENTO DtaProcessamento
                                 FROM AFX_BAIXA
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND BEM     = :bem
                                  AND AGREGADO= :agregado
                                  AND PARCIAL_TOTAL = 'T'
                                  AND DTA_BAIXA <= :dtaMovimento
                                UNION 
                               SELECT CAST('T' AS CHAR(1)),
                                      CAST(T.DTA_TRANSFERENCIA AS DATE),
                                      CAST(0 AS NUMERIC),
                                      CAST(1 AS NUMERIC),
                                      T.DTA_PROCESSAMENTO 
                                 FROM AFX_TRANSFERENCIA T
                                 JOIN AFX_TIPO_MOVIMENTO M
                                   ON M.TIPO_MOVIMENTO = T.TIPO_MOVIMENTO
                                WHERE T.EMPRESA = :empresa
                                  AND T.REVENDA = :revenda
                                  AND T.BEM     = :bem
                                  AND T.AGREGADO= :agregado
                                  AND M.IDENTIF = 'BT'
                                  AND T.DTA_TRANSFERENCIA <= :dtaMovimento
                                UNION 
                               SELECT CAST(SITUACAO AS CHAR(1)),
                                      CAST(DTA_ABERTURA AS DATE),
                                      CAST(1 AS NUMERIC),
                                      CAST(0 AS NUMERIC),
                                      DTA_PROCESSAMENTO 
                                 FROM AFX_PROJETO
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND BEM     = :bem
                                  AND AGREGADO= 0
                                  AND DTA_ABERTURA <= :dtaMovimento
                                UNION 
                               SELECT CAST('O' AS CHAR(1)),
                                      CAST(DTA_DEPRECIACAO AS DATE),
                                      CAST(0 AS NUMERIC),
                                      CAST(0 AS NUMERIC),
                                      DTA_PROCESSAMENTO 
                                 FROM AFX_DEPRECIACAO
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND BEM     = :bem
                                  AND AGREGADO= :agregado
                                  AND TIPO_REGISTRO = 0
                                  AND DTA_DEPRECIACAO <= :dtaMovimento
                                  AND ULT_DEPRECIACAO = 'N'
                                UNION 
                               SELECT CAST('D' AS CHAR(1)),
                                      COALESCE((SELECT CAST(DTA_BAIXA AS DATE)
                                                  FROM AFX_BAIXA
                                                 WHERE EMPRESA = D.EMPRESA
                                                   AND REVENDA = D.REVENDA
                                                   AND BEM = D.BEM
                                                   AND AGREGADO = D.AGREGADO
                                                   AND PERIODO = D.PERIODO
                                                   AND PARCIAL_TOTAL = 'T'),
                                               (SELECT CAST(T.DTA_TRANSFERENCIA AS DATE)
                                                  FROM AFX_TRANSFERENCIA T
                                                  JOIN AFX_TIPO_MOVIMENTO M
                                                    ON M.TIPO_MOVIMENTO = T.TIPO_MOVIMENTO
                                                 WHERE T.EMPRESA = D.EMPRESA
                                                   AND T.REVENDA = D.REVENDA
                                                   AND T.BEM = D.BEM
                                                   AND T.AGREGADO = D.AGREGADO
                                                   AND T.PERIODO = D.PERIODO
                                                   AND M.IDENTIF = 'BT'), CAST(D.DTA_DEPRECIACAO AS DATE)),
                                      CAST(0 AS NUMERIC),
                                      CAST(0 AS NUMERIC),
                                      DTA_PROCESSAMENTO 
                                 FROM AFX_DEPRECIACAO D
                                WHERE D.EMPRESA = :empresa
                                  AND D.REVENDA = :revenda
                                  AND D.BEM     = :bem
                                  AND D.AGREGADO= :agregado
                                  AND D.DTA_DEPRECIACAO <= :dtaMovimento
                                  AND D.ULT_DEPRECIACAO = 'S'
                                ORDER BY 3, 2, 4, 5");

            // The anonymous object's property names bind to the :empresa, :revenda, :bem,
            // :agregado and :dtaMovimento markers; each marker appears in several UNION branches
            // and is bound from the same value.
            var result = DbContext.ObterLista<SituacaoBaixaBemModel>(
                executeSql.ToString(),
                new
                {
                    empresa,
                    revenda,
                    bem,
                    agregado,
                    dtaMovimento
                },
                transaction);

            // Default when the query returns no rows: an asset with no recorded event up to
            // dtaMovimento is reported as 'O'.
            char Situacao = 'O';

            if (result.IsAny())
            {
                // ORDER BY 3, 2, 4, 5 sorts by Prioridade1, date, Prioridade2 and processing date,
                // and this loop keeps only the last row. Project rows (Prioridade1 = 1) therefore
                // beat any other event. Otherwise the latest date wins, and on a tie 'B' or 'T'
                // (Prioridade2 = 1) beats 'O' or 'D'. Example: an ongoing depreciation 'O' and a
                // total write-off 'B' on the same date give 'B', while an 'O' row on a later date
                // would give 'O'.
                foreach (SituacaoBaixaBemModel sSituacao in result)
                {
                    Situacao = sSituacao.Situacao;
                }
            }
            return Situacao;
        }

        #endregion
    }
}
