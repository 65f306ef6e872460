/*
 * Attendance record with Empresa and Revenda, nullable Contato and NroOs, and WorkorderId and
 * TagId held as text.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOfiAtendimentoModel : ScaOfiAtendimentoBaseModel
    {
        public long? Contato { get; set; }
        public int? NroOs { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string WorkorderId { get; set; }
        public string TagId { get; set; }
        public int SeqAtendimento { get; set; }
    }
}
