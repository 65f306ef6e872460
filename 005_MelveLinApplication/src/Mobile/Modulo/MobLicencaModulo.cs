// MobLicencaModulo: reads the mobile licence record (MOB_LICENCA) as it is stored here. It grants
// nothing by itself: the licence is still validated by the licence server (see MobileLicenceModulo).
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Mobile.Modulo
{
    public class MobLicencaModulo : BaseModulo, IMobLicencaModulo
    {
        public MobLicencaModulo() : base()
        {
        }

        public MobLicencaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// True when a licence row exists in MOB_LICENCA.
        /// </summary>
        public bool ExisteRegistro(IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int>("SELECT COUNT(1) FROM MOB_LICENCA", null, transaction) > 0;
        }

        /// <summary>
        /// The identification of the licence row; null when there is none.
        /// </summary>
        public string ObterIdentificacao(IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<string>("SELECT IDENTIFICACAO FROM MOB_LICENCA", null, transaction);
        }
    }
}
