/*
 * Query for divergences: company, Revenda, count sequence, divergence type, Ordem, and an
 * accounting-only flag.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecParametrosDivergenciasInventarioModel
    {
        public int TipoDivergencias { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int SeqContagem { get; set; }
        public int Ordem { get; set; }
        public bool SomenteDivergenciasContabeis { get; set; }
    }
}
