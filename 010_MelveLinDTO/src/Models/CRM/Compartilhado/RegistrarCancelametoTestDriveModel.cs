/*
 * Plain data holder for a test drive cancellation: Empresa, Revenda, Ficha, Usuario and a long
 * IdAtividade, all settable.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class RegistrarCancelametoTestDriveModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Ficha { get; set; }
        public int Usuario { get; set; }
        public long IdAtividade { get; set; }
    }
}
