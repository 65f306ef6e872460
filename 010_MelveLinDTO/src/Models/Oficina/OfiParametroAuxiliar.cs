/*
 * Parameter holder whose every flag is a nullable char, so each may be absent.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiParametroAuxiliar
    {
        public char? AutorizarOrcamento { get; set; }
        public char? BloquearSemOrcamento { get; set; }
        public char? BloquearSemOrcamentoEXT { get; set; }
        public char? BloquearSemOrcamentoREV { get; set; }
        public char? BloquearSemOrcamentoGAR { get; set; }
        public char? BloquearSemOrcamentoINT { get; set; }
    }
}
