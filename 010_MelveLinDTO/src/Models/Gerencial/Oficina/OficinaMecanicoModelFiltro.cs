/*
 * Three boolean switches for the mecanico query, carried under oficinaMecanico in
 * GravaFiltrosOficinaMecanico. Because there is no constructor, all three start false.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{

    public class FiltrosOficinaMecanico
    {
        public bool considerarVendasInternas { get; set; }
        public bool naoSubtrairValFranquiaItens { get; set; }
        public bool considerarSomentOsFaturadas { get; set; }
    }
    public class GravaFiltrosOficinaMecanico : GerencialFiltroPadraoModel
    {
        public FiltrosOficinaMecanico oficinaMecanico { get; set; }
    }
}
