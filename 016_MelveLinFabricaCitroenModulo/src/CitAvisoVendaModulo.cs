/*
 * Writes sale-notice rows to CIT_AVISO_VENDA. One method deletes every row for a company and
 * vehicle, and the other inserts a new row from a model. Both run inside the transaction the
 * caller passes in, so a delete and an insert for the same vehicle can share one unit of work.
 */
using MelveLin.DTO.Models.Fabrica.Citroen;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.Citroen.Modulo
{
    public class CitAvisoVendaModulo : BaseModulo
    {
        public CitAvisoVendaModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        public void ExcluirAvisoVenda(int empresa, string veiculo, IDbTransaction transaction)
        {
            string sql = @"DELETE FROM CIT_AVISO_VENDA
                                WHERE EMPRESA = :empresa
                                  AND VEICULO = :veiculo";
            // Both WHERE conditions must match, so only rows for this exact company and vehicle
            // pair are removed.
            DbContext.Execute(sql, new { empresa, veiculo }, transaction);
        }

        public void IncluirAvisoVenda(CitAvisoVendaModel model, IDbTransaction transaction)
        {
            // SITUACAO and TIPO_ENVIO are fixed literals, so every inserted row starts with 'G'
            // and 'N'; the remaining :names bind to model properties of the same names.
            string sql = @"INSERT INTO CIT_AVISO_VENDA (EMPRESA, VEICULO, SITUACAO, TIPO_ENVIO,
                                        DTA_GERACAO, GARANTIA_ESTENDIDA, NRO_GARANTIA_ESTENDIDA)
                                        VALUES (
                                       :Empresa, :Veiculo, 'G', 'N', 
                                       :DtaGeracao, :GarantiaEstendida, :NroGarantiaEstendida)";
            DbContext.Execute(sql, model, transaction);
        }
    }
}
