// MobChecklistMecEvidenciaModulo: the evidence photos of the mechanic's checklist (MOB_CHECKLIST_MEC_EVIDENCIA), kept per service contact.
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Mobile.Modulo
{
    public class MobChecklistMecEvidenciaModulo : BaseModulo
    {
        public MobChecklistMecEvidenciaModulo() : base()
        {
        }

        public MobChecklistMecEvidenciaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Ties the rows of the service contact to the order opened for it.
        /// </summary>
        public void AtualizaNroOs(int empresa, int revenda, long contato, int nroOs, IDbTransaction transaction = null)
        {
            const string sql = @"UPDATE MOB_CHECKLIST_MEC_EVIDENCIA
                                    SET NRO_OS = :NroOs
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato, NroOs = nroOs }, transaction);
        }
    }
}
