/*
 * Key numbers plus DtaUltimaExecucao, which reads DateTime.MinValue until set.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacExeAutomaticaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long ExeAutomatica { get; set; }
        public DateTime DtaUltimaExecucao { get; set; }
    }
}
