/*
 * Two nullable traffic origin and subtype codes read back from a query.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ResultadoConsultaTrafegoModel
    {
        public int? OrigemTrafego { get; set; }
        public int? SubTipoTrafego { get; set; }
    }
}
