/*
 * Reads and deletes the print records that OFI_IMPRESSOES_OS holds for one order, found by
 * empresa, revenda and NRO_OS.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public class OfiImpressoesOsModulo : BaseModulo
    {
        public OfiImpressoesOsModulo() : this(null)
        {
        }

        public OfiImpressoesOsModulo(IMelveLinDbContext dbContext): base(dbContext)
        {
        }
        /// <summary>
        /// Returns the DATA of each print of the order, lowest ID first. Only that column is
        /// selected, so any other property of ReimpressoesOSModel keeps its default.
        /// </summary>
        public List<ReimpressoesOSModel> ObterReimpressoesOS(int Empresa, int Revenda, int NroOS)
        {
            string sql = @"select DATA
                               from OFI_IMPRESSOES_OS
                               where EMPRESA = :Empresa
                                 and REVENDA = :Revenda
                                 and NRO_OS = :NroOS
                               order by ID";

            return DbContext.ObterLista<ReimpressoesOSModel>(sql, new { Empresa = Empresa, Revenda = Revenda, NroOS = NroOS});
        }
        /// <summary>
        /// Removes all print records of the order. The optional transaction is passed to Execute,
        /// so the delete commits or rolls back with the caller's other statements.
        /// </summary>
        public void ExcluirPorOs(int empresa, int revenda, long nroOs, IDbTransaction transaction = null)
        {
            string sql = @"Delete from OFI_IMPRESSOES_OS
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs";
            DbContext.Execute(sql, new { empresa = empresa, revenda = revenda, nroOs = nroOs }, transaction);
        }
    }
}
