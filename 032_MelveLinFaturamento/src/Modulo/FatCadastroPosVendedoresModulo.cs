/*
 * Reads and writes the link rows in FAT_CADASTRO_POS_VENDEDORES that tie salespeople to a POS
 * terminal, each keyed by empresa, revenda, VENDEDOR and ID_POS. FatCadastroPosModulo creates it
 * with its own DbContext and passes its open transaction to the optional transaction parameters.
 * Link changes therefore commit or roll back together with the terminal row.
 */
using System.Collections.Generic;
using MelveLin.Faturamento.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCadastroPosVendedoresModulo : BaseModulo
    {
        public FatCadastroPosVendedoresModulo()
        {
        }

        public FatCadastroPosVendedoresModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns the salesperson codes as one comma-separated string, in the form
        /// InserirVendedores splits again; rows 12 and 15 give "12,15", and no rows give
        /// string.Empty. The order is whatever the database returns, since the query has no order
        /// by.
        /// </summary>
        public string ObterVendedores(int empresa, int revenda, int idPos, IDbTransaction transaction = null)
        {
            var SQL = @"SELECT VENDEDOR AS Vendedor
                          FROM FAT_CADASTRO_POS_VENDEDORES
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND ID_POS = :idPos";

            var vendedores = DbContext.ObterListaScalar<string>(SQL, new { empresa, revenda, idPos }, transaction);

            if (vendedores.Count <= 0)
            {
                return string.Empty;
            }

            return string.Join(",", vendedores);
        }

        /// <summary>
        /// Reverse lookup: every terminal link of one salesperson within one empresa and revenda.
        /// </summary>
        public List<FatCadastroPosVendedoresModel> ObterPorVendedor(int empresa, int revenda, int vendedor, IDbTransaction transaction = null)
        {
            var SQL = @"SELECT EMPRESA AS Empresa,
                               REVENDA AS Revenda,
                               VENDEDOR AS Vendedor,
                               ID_POS AS IdPos
                          FROM FAT_CADASTRO_POS_VENDEDORES
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND VENDEDOR = :vendedor";

            return DbContext.ObterLista<FatCadastroPosVendedoresModel>(SQL, new { empresa, revenda, vendedor }, transaction);
        }

        public void Inserir(FatCadastroPosVendedoresModel model, IDbTransaction transaction = null)
        {
            var SQL = @"INSERT INTO FAT_CADASTRO_POS_VENDEDORES (EMPRESA,
                                                                 REVENDA,
                                                                 VENDEDOR,
                                                                 ID_POS)
                                                         VALUES (:Empresa,
                                                                 :Revenda,
                                                                 :Vendedor,
                                                                 :IdPos)";

            DbContext.Execute(SQL, model, transaction);
        }

        /// <summary>
        /// Deletes one link by its full key. It takes no transaction, so it runs outside any
        /// transaction a caller has open.
        /// </summary>
        public void Deletar(FatCadastroPosVendedoresModel model)
        {
            var SQL = @"DELETE FROM FAT_CADASTRO_POS_VENDEDORES WHERE EMPRESA = :Empresa
                                                                  AND REVENDA = :Revenda
                                                                  AND VENDEDOR = :Vendedor
                                                                  AND ID_POS = :IdPos";

            DbContext.Execute(SQL, model);
        }

        /// <summary>
        /// Removes all links of one terminal; a terminal with none just deletes zero rows.
        /// </summary>
        public void DeletarVendedores(int empresa, int revenda, int idPos, IDbTransaction transaction = null)
        {
            var SQL = @"DELETE FROM FAT_CADASTRO_POS_VENDEDORES WHERE EMPRESA = :empresa
                                                                  AND REVENDA = :revenda
                                                                  AND ID_POS = :idPos";

            DbContext.Execute(SQL, new { empresa, revenda, idPos }, transaction);
        }
    }
}
