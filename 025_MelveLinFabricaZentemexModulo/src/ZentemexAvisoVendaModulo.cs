/*
 * Writes and checks vehicle sale notices per company in ZENTEMEX_AVISO_VENDA through the inherited
 * database context, with every statement joined to a transaction the caller supplies. The
 * existence check on company and vehicle chooses between the update and the insert, and both
 * writes set movement type to 1.
 */
using MelveLin.DTO.Models.Fabrica.Zentemex;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.Zentemex.Modulo
{
    public class ZentemexAvisoVendaModulo : BaseModulo, IZentemexAvisoVendaModulo
    {
        /// <summary>
        /// The context defaults to null and is passed to the base class unchanged.
        /// </summary>
        public ZentemexAvisoVendaModulo(Infra.Interfaces.IMelveLinDbContext dbContext = null) : base(dbContext)
        {

        }

        public void IncluirAvisoVenda(ZentemexAvisoVendaModel model, IDbTransaction transaction)
        {
            // Movement type is fixed at 1 and no transmission date is written.
            string commandText = @"INSERT INTO ZENTEMEX_AVISO_VENDA
                                  (EMPRESA, VEICULO, TIPO_MOVIMENTO, DTA_GERACAO, CLIENTE)
                                  VALUES
                                  (:Empresa, :Veiculo, 1, :DtaGeracao, :Cliente)";

            DbContext.Execute(commandText, model, transaction, true);
        }

        /// <summary>
        /// Whether the vehicle already has a sale notice in the company, read inside the caller's
        /// transaction so the choice between update and insert sees its own writes.
        /// </summary>
        public bool ExisteAvisoVenda(int empresa, string veiculo, IDbTransaction transaction)
        {
            string commandText = @"SELECT COUNT(*) FROM ZENTEMEX_AVISO_VENDA
                                    Where EMPRESA = :empresa
                                      And VEICULO = :veiculo";

            // COUNT(*) counts every matching row, so duplicate rows still give true.
            return DbContext.ExecuteScalar<int>(commandText, new { empresa, veiculo }, transaction) > 0;
        }

        public void AtualizarAvisoVenda(ZentemexAvisoVendaModel model, IDbTransaction transaction)
        {
            // The generation date keeps its stored value, and only the client comes from the
            // model.
            string commandText = @"UPDATE ZENTEMEX_AVISO_VENDA 
                                      Set TIPO_MOVIMENTO = 1,
                                          DTA_TRANSMISSAO = NULL,
                                          CLIENTE = :Cliente 
                                    Where EMPRESA = :Empresa
                                      And VEICULO = :Veiculo";

            DbContext.Execute(commandText, model, transaction, true);
        }
    }
}
