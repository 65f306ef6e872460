/*
 * Carries a scheduling date and an expected date, and either one may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AbreTelaConfirmacaoSql
    {
        public DateTime? DtaAgendamento { get; set; }
        public DateTime? DtaPrevista { get; set; }
    }

}
