/*
 * Three plain string fields with no validation or logic.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class HonInconsistenciaRecallModel
    {
        public string Inconsistencia { get; set; }

        public string Descricao { get; set; }

        public string Medida { get; set; }
    }
}
