/*
 * Deletes and inserts VWB_VEICULO_VENDIDO rows keyed by EMPRESA and VEICULO. Each statement runs
 * on the caller's transaction, so it commits or rolls back together with the caller's other work.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbVeiculoVendidoModulo : BaseModulo
    {
		/// <summary>
		/// The optional context, null by default, is passed unchanged to the base constructor.
		/// </summary>
		public VwbVeiculoVendidoModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

		/// <summary>
		/// METODO PARA EXCLUIR O VEICULO DO AVISO DE VENDA
		/// </summary>
		/// <param name="empresa"></param>
		/// <param name="veiculo"></param>
		/// <param name="transaction"></param>
		public void ExcluirVeiculoVendido(int empresa, string veiculo, System.Data.IDbTransaction transaction)
		{
			// Removes every row for the pair, not just one.
			string sql = @"DELETE FROM VWB_VEICULO_VENDIDO
                                  WHERE EMPRESA = :empresa
                                    AND VEICULO = :veiculo";

			this.DbContext.Execute(sql, new { empresa = empresa, veiculo = veiculo }, transaction, ignoreLog: true);
		}

		/// <summary>
		/// INCLUIR VEICULO VENDIDO 
		/// </summary>
		/// <param name="model"></param>
		/// <param name="transaction"></param>
		public void IncluirVeiculoVendido(VwbAvisoVendaModel model, System.Data.IDbTransaction transaction)
		{
			// Parameters bind by name to model properties. DtaGeracao is taken from the model and
			// is not filled in here.
			string sql = @"INSERT INTO VWB_VEICULO_VENDIDO (EMPRESA, VEICULO,
                                   TIPO_PAGAMENTO, AGENTE_FINANCEIRO, DTA_GERACAO)
                                   VALUES (
                                   :Empresa, :Veiculo, 
                                   :TipoPagamento, :AgenteFinanceiro, :DtaGeracao)";

			this.DbContext.Execute(sql, model, transaction, ignoreLog: true);
		}
	}
}
