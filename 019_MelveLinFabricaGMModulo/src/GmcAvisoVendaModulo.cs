/*
 * Deletes and inserts sale notice rows in GMC_AVISO_VENDA for a company and vehicle. Each
 * statement runs on the inherited DbContext inside the transaction the caller supplies, so it
 * commits or rolls back with the caller's other work on that transaction.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class GmcAvisoVendaModulo : BaseModulo
    {
        public GmcAvisoVendaModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        public void ExcluirAvisoVenda(int empresa, string veiculo, IDbTransaction transaction)
        {
            string strSQLDelete = @"DELETE FROM GMC_AVISO_VENDA
                             WHERE EMPRESA = :empresa
                               AND VEICULO = :veiculo";

            DbContext.Execute(strSQLDelete, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// TIPO_USO, VEICULO_TROCA and ORIGEM_AVISO always get the fixed literals 'P', 'N' and 'A',
        /// whatever the model holds. The other columns bind to model properties of matching names.
        /// </summary>
        public void IncluirAvisoVenda(GmcAvisoVendaModel model, IDbTransaction transaction)
        {
            string strSQLInsert = @"INSERT INTO GMC_AVISO_VENDA (EMPRESA, VEICULO,
                                        TRANSF_CONCESSIONARIA, NUMERO_NF_GMB, TIPO_VENDA, FORMA_PAGAMENTO,
                                        TIPO_USO, VEICULO_TROCA, BONUS_FABRICA, NUMERO_LEASING,
                                        BONUS_GMCARD, ORIGEM_AVISO) 
                                        VALUES (
                                        :Empresa, :Veiculo, 
                                        :TransfConcessionaria, :NumeroNfGmb, :TipoVenda, :FormaPagamento,
                                        'P', 'N', :BonusFabrica, :NumeroLeasing,
                                        :BonusGmcard, 'A')";

            DbContext.Execute(strSQLInsert, model, transaction);
        }
    }
}
