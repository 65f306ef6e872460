/*
 * Keeps an empresa and revenda pair fixed from construction and hands an optional database context
 * to BaseModulo; the shorter constructor passes null for that context.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using System.IO.Compression;

namespace MelveLin.Faturamento.Modulo
{
	public class FatNfeDownloadModulo : BaseModulo
	{
		private readonly int Empresa;
		private readonly int Revenda;

		public FatNfeDownloadModulo(int empresa, int revenda) : this(empresa, revenda, null) { }

		public FatNfeDownloadModulo(int empresa, int revenda, Infra.Interfaces.IMelveLinDbContext _dbContext) : base(_dbContext)
		{
			this.Empresa = empresa;
			this.Revenda = revenda;
		}
	}
}
