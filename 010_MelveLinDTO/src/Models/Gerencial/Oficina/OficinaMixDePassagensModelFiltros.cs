/*
 * Filter flags for the mix de passagens query: four considerar booleans for externa, interna,
 * revisao and garantia, and an integer agruparPor, all nested under oficinaMixDePassagens.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class FiltrosOficinaMixDePassagens
    {
        public bool considerarExterna { get; set; }
        public bool considerarInterna { get; set; }
        public bool considerarRevisao { get; set; }
        public bool considerarGarantia { get; set; }
        public int agruparPor { get; set; }
    }
    public class GravaFiltrosOficinaMixDePassagens : GerencialFiltroPadraoModel
    {
        public FiltrosOficinaMixDePassagens oficinaMixDePassagens { get; set; }
    }
}
