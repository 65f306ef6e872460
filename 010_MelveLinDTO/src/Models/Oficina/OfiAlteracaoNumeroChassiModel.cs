/*
 * Pairs old and new chassis strings for one Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAlteracaoNumeroChassiModel
    {
        public string ChassiAnterior { get; set; }

        public string ChassiNovo { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

    }
}
