using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        public FatApplicationMovimentoCapaModulo() : this(null)
        {
        }

        /// <summary>
        /// With a null context the module opens its own connection, as BaseModulo does.
        /// </summary>
        public FatApplicationMovimentoCapaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            FatMovimentoCapaModulo = new FatMovimentoCapaModulo(DbContext);
        }

        /// <summary>
        /// The invoice header module, sharing this module's context.
        /// </summary>
        private FatMovimentoCapaModulo FatMovimentoCapaModulo { get; }
    }
}
