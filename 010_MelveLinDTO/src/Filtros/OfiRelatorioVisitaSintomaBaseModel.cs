/*
 * Four integer key fields; the update model copies them into its Original* properties, and unset
 * ones arrive as 0.
 */
namespace MelveLin.DTO.Filtros
{
    public class OfiRelatorioVisitaSintomaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroRelatorio { get; set; }
        public int Sintoma { get; set; }
    }
}
