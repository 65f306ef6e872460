/*
 * Reads and deletes rows of OFI_PECA_OS_MAISTRIB through the DbContext inherited from BaseModulo.
 * Two lookups join OFI_PECA_OS on EMPRESA and REVENDA and return CODTRIBUTACAO_ITEM_E for a stock
 * item. They narrow the match with filters that are added only when a key is positive. A third
 * lookup reads the column directly by order and entry number. Only the request-model lookup and
 * the delete accept a transaction; the other two run without one.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Data;
using System.Data.Common;
using System.Text;

namespace MelveLin.Oficina.Modulo
{
    public class OfiPecaOSMaistribModulo : BaseModulo
    {
        public OfiPecaOSMaistribModulo()
            : this(null)
        {
        }

        public OfiPecaOSMaistribModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// The placeholders are built with nameof, so they match the property names that the
        /// DbContext binds from pFiltro. A filter whose value is zero or negative is left out. For
        /// example, NroOs = 0 searches across all orders for the item.
        /// </summary>
        public string RetornaCodTributBitribOS(RetornaCodTributBitribOSRequestModel pFiltro, IDbTransaction dbTransaction = null)
        {
            var sql =
                   $@"SELECT POM.CODTRIBUTACAO_ITEM_E
                            FROM OFI_PECA_OS OPO
	                            ,OFI_PECA_OS_MAISTRIB POM
                            WHERE OPO.EMPRESA = :{nameof(pFiltro.Empresa)}
	                            AND OPO.REVENDA = :{nameof(pFiltro.Revenda)}
	                            AND OPO.ITEM_ESTOQUE = :{nameof(pFiltro.ItemEstoque)}
	                            AND POM.EMPRESA = OPO.EMPRESA
	                            AND POM.REVENDA = OPO.REVENDA";

            // Besides filtering OPO, this also ties the POM row to the same order. Without it, the
            // two tables are joined only by company and branch, so more rows can match.
            if (pFiltro.NroOs > 0)
            {
                sql += $@" AND OPO.NRO_OS = :{nameof(pFiltro.NroOs)}
                            AND POM.NRO_OS = OPO.NRO_OS";
            }

            if (pFiltro.Contato > 0)
            {
                sql += $@" AND OPO.CONTATO = :{nameof(pFiltro.Contato)}
                            AND POM.CONTATO = OPO.CONTATO";
            }

            if (pFiltro.NroSolicitacao > 0)
            {
                sql += $@" AND POM.NRO_SOLICITACAO = :{nameof(pFiltro.NroSolicitacao)}";
            }

            if (pFiltro.NroLancamento > 0)
            {
                sql += $@" AND POM.NRO_LANCAMENTO = :{nameof(pFiltro.NroLancamento)}";
            }

            return DbContext.ExecuteScalar<string>(sql, pFiltro, dbTransaction);
        }

        /// <summary>
        /// The delete covers one contact and request. It also covers one entry when one is given.
        /// </summary>
        public void DeletaOfiPecaOsMaisTrib(Int32 empresa, Int32 revenda, Int64 contato, Int32 nroSolicitacao, Int32? nroLancamento, DbTransaction dbTransaction = null)
        {
            string sql = @"Delete from OFI_PECA_OS_MAISTRIB
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and NRO_SOLICITACAO = :nroSolicitacao";
            // nroLancamento is nullable, and the lifted null > 0 is false. So null or zero deletes
            // every entry of the request, while the unused parameter is still passed.
            if (nroLancamento > 0)
                sql += " and NRO_LANCAMENTO = :nroLancamento";

            DbContext.Execute(sql, new { empresa, revenda, contato, nroSolicitacao, nroLancamento }, dbTransaction);
        }

        /// <summary>
        /// Builds the same query as the request-model overload from positional arguments and runs
        /// it without a transaction.
        /// </summary>
        public Int32 RetornaCodTributBitribOs(Int32 empresa, Int32 revenda, Int32 itemEstoque, Int32 nroOs, Int32 nroSolicitacao, Int32 nroLancamento, Int64 contato)
        {
            StringBuilder sql = new StringBuilder(
                            @"SELECT POM.CODTRIBUTACAO_ITEM_E
                                           FROM OFI_PECA_OS OPO, OFI_PECA_OS_MAISTRIB POM 
                                          WHERE OPO.EMPRESA = :empresa
                                            AND OPO.REVENDA = :revenda
                                            AND OPO.ITEM_ESTOQUE = :itemEstoque
                                            AND POM.EMPRESA = OPO.EMPRESA 
                                            AND POM.REVENDA = OPO.REVENDA");

            if (nroOs > 0)
            {
                sql.Append(" AND OPO.NRO_OS = :nroOs");
                sql.Append(" AND POM.NRO_OS  = OPO.NRO_OS");
            }

            if (contato > 0)
            {
                sql.Append(" AND OPO.CONTATO = :contato");
                sql.Append(" AND POM.CONTATO = OPO.CONTATO");
            }

            if (nroSolicitacao > 0)
            {
                sql.Append(" AND POM.NRO_SOLICITACAO = :nroSolicitacao");
            }

            if (nroLancamento > 0)
            {
                sql.Append(" AND POM.NRO_LANCAMENTO = :nroLancamento");
            }

            // GetValueOrDefault turns a missing row into 0, so a stored 0 cannot be told apart
            // from no match.
            return DbContext.ObterScalar<int?>(sql.ToString(), new { empresa, revenda, itemEstoque, nroOs, contato, nroSolicitacao, nroLancamento }).GetValueOrDefault();
        }

        /// <summary>
        /// Requires exact matches on both order and entry number, with no join or optional filters.
        /// It returns null when no row exists.
        /// </summary>
        public Int32? RetornaCodTributBitribOS(Int32 empresa, Int32 revenda, Int32 nroOs, Int32 nroLancamento)
        {
            string sql = @"Select CODTRIBUTACAO_ITEM_E
                          from OFI_PECA_OS_MAISTRIB
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs
                           and NRO_LANCAMENTO = :nroLancamento";

            return DbContext.ObterScalar<int?>(sql, new { empresa = empresa, revenda = revenda, nroOs = nroOs, nroLancamento = nroLancamento });
        }
    }
}
