/*
 * Maps, per Empresa, a ReferenciaDms number to its ReferenciaPriralor counterpart, with a
 * Description.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class ReferenciaOrigemTrafegoModel
    {
        public int Empresa { get; set; }
        public int ReferenciaDms { get; set; }
        public int ReferenciaPriralor { get; set; }
        public string? Description { get; set; }

    }
}
