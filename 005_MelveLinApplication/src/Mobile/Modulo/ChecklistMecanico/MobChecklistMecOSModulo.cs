// MobChecklistMecOSModulo: the mechanic's checklist answers (MOB_CHECKLIST_MEC_OS), kept per service contact.
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Mobile.Modulo
{
    public class MobChecklistMecOSModulo : BaseModulo
    {
        public MobChecklistMecOSModulo() : base()
        {
        }

        public MobChecklistMecOSModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Ties the rows of the service contact to the order opened for it.
        /// </summary>
        public void AtualizaNroOs(int empresa, int revenda, long contato, int nroOs, IDbTransaction transaction = null)
        {
            const string sql = @"UPDATE MOB_CHECKLIST_MEC_OS
                                    SET NRO_OS = :NroOs
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato, NroOs = nroOs }, transaction);
        }
    }
}
