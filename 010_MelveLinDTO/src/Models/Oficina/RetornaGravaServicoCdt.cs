/*
 * Pairs two flags, GravaInicioCdt and GravaFinalCdt, both false by default.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaGravaServicoCdt
    {
        public bool GravaInicioCdt { get; set; }
        public bool GravaFinalCdt { get; set; }
    }
}
