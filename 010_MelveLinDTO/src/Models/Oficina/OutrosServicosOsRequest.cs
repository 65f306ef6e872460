/*
 * Identifies a work order and a mechanic, with an optional requisition type, a single entry number
 * or a ListaLancamentos string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OutrosServicosOsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Mecanico { get; set; }
        public int? TipoRequisicao { get; set; }
        public int? NroLancamento { get; set; }
        public string ListaLancamentos { get; set; }
    }
}
