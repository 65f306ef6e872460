/*
 * Identifies a process by NumeroProcesso, which is a long, with TipoJob, Empresa and Revenda as
 * ints.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class AlteraControleProcessoXentryModel
    {
        public int TipoJob { get; set; }
        public long NumeroProcesso { get; set; }
        public int Revenda { get; set; }
        public int Empresa { get; set; }
    }
}
