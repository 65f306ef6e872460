/*
 * Extends RetornoCalendario, so it inherits DataCalendario and TipoData, and adds Empresa, Revenda
 * and Vendedor keys, two single-char flags and a free-text note.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class CalendarioVendedor : RetornoCalendario
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Vendedor { get; set; }
        public char UltimoDia { get; set; }
        public char TipoFeriado { get; set; }
        public string Observacao { get; set; }
    }
}
