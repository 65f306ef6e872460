/*
 * Pick-list filter: optional date and order, and list number as string.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRomaneioFiltroSimplesModel
    {
        public DateTime? DataRequisicao { get; set; }
        public int? NroOs { get; set; }
        public string Romaneio { get; set; }
    }
}
