/*
 * Sets TIPO_MOVIMENTO to 3 and clears DTA_TRANSMISSAO on every ZENTEMEX_AVISO_VENDA row of one
 * company and vehicle, optionally inside the caller's transaction.
 */
using System.Data;

using MelveLin.Infra.Modulos;

using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo
{
    public class ZentemexAvisoVendaModulo : BaseModulo
    {
		/// <summary>
		/// The parameterless constructor passes null to BaseModulo, while the other constructor
		/// lets the caller hand in a shared DbContext.
		/// </summary>
		public ZentemexAvisoVendaModulo() : this(null) { }
		
		public ZentemexAvisoVendaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		
        public void AlteraTipoMovimentoZentemexAvisoVenda(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            const string query = @" UPDATE ZENTEMEX_AVISO_VENDA SET TIPO_MOVIMENTO = 3, 
                     DTA_TRANSMISSAO = NULL
                     WHERE EMPRESA = :empresa
                     AND VEICULO = :veiculo ";

            this.DbContext.Execute(query, new { empresa, veiculo }, transaction);
        }
    }
}
