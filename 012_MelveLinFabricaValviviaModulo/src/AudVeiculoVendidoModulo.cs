/*
 * Deletes and inserts AUD_VEICULO_VENDIDO rows through the inherited DbContext, each inside the
 * caller's transaction, so they commit or roll back with its other work.
 */
using MelveLin.DTO.Models.Fabrica.Valvivia;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

using System.Data;

namespace MelveLin.Fabrica.Valvivia.Modulo
{
    public class AudVeiculoVendidoModulo : BaseModulo, IAudVeiculoVendidoModulo
    {
        public AudVeiculoVendidoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        /// <summary>
        /// Removes every row that matches both the company and the vehicle, so zero or several rows
        /// may go.
        /// </summary>
        public void ExcluirVeiculoVendido(int empresa, string veiculo, IDbTransaction transaction)
        {
            const string query = @"DELETE FROM AUD_VEICULO_VENDIDO
                                WHERE EMPRESA = :empresa
                                  AND VEICULO = :veiculo";

            // The anonymous object's member names match the :empresa and :veiculo placeholders.
            DbContext.Execute(query, new { empresa, veiculo }, transaction);
        }

        public void IncluirVeiculoVendido(AudVeiculoVendidoModel model, IDbTransaction transaction)
        {
            const string query = @"INSERT INTO AUD_VEICULO_VENDIDO (EMPRESA, VEICULO,
                                   TIPO_PAGAMENTO, AGENTE_FINANCEIRO, DTA_GERACAO, CLIENTE_CONDUTOR)
                                   VALUES (
                                   :Empresa, :Veiculo, 
                                   :TipoPagamento, :AgenteFinanceiro, :DtaGeracao, :ClienteCondutor)";

            // The model is passed whole as the parameter object for the six named placeholders,
            // from :Empresa to :ClienteCondutor.
            DbContext.Execute(query, model, transaction);
        }
    }
}
