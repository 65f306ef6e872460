/*
 * Response with an overall Total, totals per description and detail rows per order.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class MotivoRetrabalhoCQModel
    {
        public string Descricao { get; set; }
        public int Total { get; set; }
    }

    public class DetalhesMotivoRetrabalhoCQModel
    {
        public int NroOs { get; set; }
        public string Produtivo { get; set; }
        public string Descricao { get; set; }
    }

    public class RespostaMotivoRetrabalhoCQModel
    {
        public int Total { get; set; }
        /// <summary>
        /// Both lists start empty, so a result with no rows serializes as empty arrays rather than
        /// null.
        /// </summary>
        public List<MotivoRetrabalhoCQModel> MotivosRetrabalho { get; set; } = new List<MotivoRetrabalhoCQModel>();
        public List<DetalhesMotivoRetrabalhoCQModel> DetalhesMotivosRetrabalho { get; set; } = new List<DetalhesMotivoRetrabalhoCQModel>();
    }
}
