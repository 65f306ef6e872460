using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculo.CicloVida
{
    public partial class CalculaPeriodicoTransacionada : BaseModulo
    {
        /// <summary>
        /// Without a transaction handed in, the commands run on their own (no transaction).
        /// </summary>
        public CalculaPeriodicoTransacionada(IMelveLinDbContext dbContext) : this(dbContext, null)
        {
        }

        /// <summary>
        /// The periodic services of one vehicle, as the callers of the full form do it for a chassis:
        /// no brand, family, model or plan filter, without recalculating the services already done.
        /// Without a mileage, the stored average mileage is used.
        /// </summary>
        public string CalculaPeriodicos(int empresa, int revenda, string chassi, int KM_Atual = 0)
        {
            return CalculaPeriodicos(empresa, revenda, chassi, KM_Atual, "", "", "", null, false);
        }
    }
}
