/*
 * Reads parts promotions from the database. ObterListaPromocoes finds the salesperson linked to a
 * user. It then lists the promotion items that are current today and valid for that salesperson's
 * department. Each item is joined with the client's latest matching sale invoice, if there is one,
 * and with an availability formula. Before running, that query is adapted to SQL Server or Oracle.
 * ItemEmPromocao counts the promotions that cover a single stock item on today's date, optionally
 * inside the caller's transaction.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.VEP;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Application.VEP.Modulo
{
    public class PromocoesClienteModulo : BaseModulo
    {
        /// <summary>
        /// Promotion dates are compared with the current moment, formatted by CNPUtils.DataPSql.
        /// The invoice subquery NF keeps sales of the client (TIPO 'S', SUBTIPO_TRANSACAO 'N')
        /// whose CONTATO equals the highest CONTATO among that client's finished ('F') sales of the
        /// same item in this empresa and revenda. Because NF is LEFT JOINed, promotion items the
        /// client never bought still appear, with empty invoice columns.
        /// </summary>
        public List<PromocoesClienteModel> ObterListaPromocoes(int empresa, int revenda, int usuario, int cliente)
        {
            string IsSqlServer = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // The salesperson is found from the usuario within the given empresa and revenda. The
            // result is bound as :vendedor in the VEND subquery, which supplies the department
            // used for the validity check.
            var vendedor = DbContext.ObterScalar<int>("select vendedor from fat_vendedor where empresa = :empresa and revenda = :revenda and usuario = :usuario", new { empresa, revenda, usuario });

            // The VEND subquery joins the salesperson to their own department only, so a
            // promotion shows when its valid departments include that department.
            var sql = $@"SELECT
                           PP.PROMOCAO Promocao,
                           PP.DEPARTAMENTOS_VALIDADE DepartamentosPromocaoValida,
                           PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                           PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                           PP.DTA_INICIO DataInicio,
                           PP.DTA_FIM DataFim,
                           PIP.PRECO_PROMOCAO PrecoPromocao,
                           NF.DTA_ENTRADA_SAIDA DataEntradaSaida,
                           CONCAT(
                             CONCAT(
                               cast(NF.NUMERO_NOTA_FISCAL AS varchar(1000)),
                               ' - '
                             ),
                             cast(NF.SERIE_NOTA_FISCAL AS varchar(1000))
                           ) AS NotaFiscalESerie,
                           {FormulasGerais.FormulaDisponivelBalcao} Disponivel
                         FROM
                           PEC_PROMOCAO PP
                           INNER JOIN PEC_ITEM_PROMOCAO PIP ON (
                             PP.EMPRESA = PIP.EMPRESA
                             AND PP.REVENDA = PIP.REVENDA
                             AND PP.PROMOCAO = PIP.PROMOCAO
                           )
                           INNER JOIN PEC_ITEM_ESTOQUE PIE ON (
                             PIE.EMPRESA = PIP.EMPRESA
                             AND PIE.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE
                           )
                           INNER JOIN PEC_ITEM_REVENDA PIR ON (
                             PIR.EMPRESA = PIP.EMPRESA
                             AND PIR.REVENDA = PIP.REVENDA
                             AND PIR.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE
                           )
                           INNER JOIN (
                             SELECT
                               FV.EMPRESA,
                               FV.REVENDA,
                               FV.VENDEDOR,
                               GD.DEPARTAMENTO
                             FROM
                               FAT_VENDEDOR FV
                               INNER JOIN GER_DEPARTAMENTO GD ON (
                                 GD.EMPRESA = FV.EMPRESA
                                 AND GD.REVENDA = FV.REVENDA
                                 AND GD.DEPARTAMENTO = FV.DEPARTAMENTO
                               )
                             WHERE
                               FV.VENDEDOR = :vendedor
                           ) VEND ON (
                             VEND.EMPRESA = PP.EMPRESA
                             AND VEND.REVENDA = PP.REVENDA
                           )
                           LEFT JOIN (
                             SELECT
                               FMC.EMPRESA,
                               FMC.REVENDA,
                               FMC.NUMERO_NOTA_FISCAL,
                               FMC.SERIE_NOTA_FISCAL,
                               FMI.ITEM_ESTOQUE,
                               FMC.DTA_ENTRADA_SAIDA
                             FROM
                               FAT_MOVIMENTO_CAPA FMC
                               INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (
                                 FMC.EMPRESA = FMI.EMPRESA
                                 AND FMC.REVENDA = FMI.REVENDA
                                 AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                 AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                 AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                 AND FMC.CONTADOR = FMI.CONTADOR
                               )
                               INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                             WHERE
                               FTT.TIPO = 'S'
                               AND FTT.SUBTIPO_TRANSACAO = 'N'
                               AND FMC.CLIENTE = :cliente
                               AND FMC.CONTATO = (
                                 SELECT
                                   MAX(CONTATO)
                                 FROM
                                   FAT_MOVIMENTO_CAPA FC1
                                   INNER JOIN FAT_MOVIMENTO_ITEM FM1 ON (
                                     FC1.EMPRESA = FM1.EMPRESA
                                     AND FC1.REVENDA = FM1.REVENDA
                                     AND FC1.NUMERO_NOTA_FISCAL = FM1.NUMERO_NOTA_FISCAL
                                     AND FC1.TIPO_TRANSACAO = FM1.TIPO_TRANSACAO
                                     AND FC1.SERIE_NOTA_FISCAL = FM1.SERIE_NOTA_FISCAL
                                     AND FC1.CONTADOR = FM1.CONTADOR
                                     AND FC1.EMPRESA = :empresa
                                     AND FC1.REVENDA = :revenda
                                     AND fC1.STATUS = 'F'
                                   )
                                   INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FC1.TIPO_TRANSACAO)
                                 WHERE
                                   FMC.CLIENTE = FC1.CLIENTE
                                   AND FMI.ITEM_ESTOQUE = FM1.ITEM_ESTOQUE
                                   AND FTT.TIPO = 'S'
                                   AND FTT.SUBTIPO_TRANSACAO = 'N'
                               )
                           ) NF ON (
                             NF.EMPRESA = PP.EMPRESA
                             AND NF.REVENDA = PP.REVENDA
                             AND NF.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                           )
                         WHERE
                           PP.EMPRESA = :empresa
                           AND PP.REVENDA = :revenda
                           AND PP.DTA_INICIO <= {CNPUtils.DataPSql(DateTime.Now, IsSqlServer)}
                           AND PP.DTA_FIM >= {CNPUtils.DataPSql(DateTime.Now, IsSqlServer)}
                           AND (
                             PP.DEPARTAMENTOS_VALIDADE LIKE cast('%,' AS varchar(1000)) || cast(VEND.DEPARTAMENTO AS varchar(3)) || ',%'
                             OR PP.DEPARTAMENTOS_VALIDADE LIKE cast('%,' AS varchar(1000)) || cast(VEND.DEPARTAMENTO AS varchar(3))
                             OR PP.DEPARTAMENTOS_VALIDADE LIKE cast(VEND.DEPARTAMENTO AS varchar(3)) || cast(',%' AS varchar(1000))
                             OR PP.DEPARTAMENTOS_VALIDADE LIKE cast(VEND.DEPARTAMENTO AS varchar(3))
                           )";

            // DEPARTAMENTOS_VALIDADE is read as a comma-separated list, and the four LIKE patterns
            // cover a department in the middle, at the end, at the start, or alone. For "1,5,12":
            // department 5 matches '%,5,%', department 12 matches '%,12' and department 1 matches
            // '1,%'. Department 1 does not match "11,3". IsSqlServer is a dialect tag ("SQLSERVER"
            // or "ORACLE"), not a boolean, and the same tag goes to both DataPSql and CompatBanco.
            sql = CNPUtils.CompatBanco(sql, IsSqlServer);

            // The anonymous object's property names supply the values for the :empresa, :revenda,
            // :cliente and :vendedor placeholders.
            return DbContext.ObterLista<PromocoesClienteModel>(sql, new { empresa, revenda, usuario, cliente, vendedor });
        }

        /// <summary>
        /// Returns true when at least one promotion of this empresa and revenda lists the item and
        /// its date range includes today. Passing a transaction makes the count run inside that
        /// transaction.
        /// </summary>
        public bool ItemEmPromocao(int empresa, int revenda, int itemEstoque, DbTransaction transaction = null)
        {
            // Date drops the time of day. Today at 15:00 becomes today at midnight, so a promotion
            // whose DTA_FIM is today at midnight still counts.
            DateTime data = DateTime.Now.Date;
            string sql = @"SELECT COUNT(*)
                          FROM PEC_ITEM_PROMOCAO IP, PEC_PROMOCAO PP
                         WHERE IP.EMPRESA = PP.EMPRESA
                           AND IP.REVENDA = PP.REVENDA
                           AND IP.PROMOCAO = PP.PROMOCAO
                           AND IP.EMPRESA = :empresa
                           AND IP.REVENDA = :revenda
                           AND IP.ITEM_ESTOQUE = :itemEstoque
                           AND PP.DTA_INICIO <= :data
                           AND PP.DTA_FIM >= :data";
            // COUNT(*) returns 0 when no promotion covers the item, so the comparison gives false;
            // any positive count gives true.
            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, itemEstoque, data }, transaction) > 0;
        }

    }
}
