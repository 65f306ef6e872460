/*
 * Nests summary rows three levels deep: one Nivel1 row, then SubNiveis, where each entry pairs a
 * Nivel2 row with its list of Nivel3 rows.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateResult
    {
        public BuscaResgateNivelResult Nivel1 { get; set; }

        public List<BuscaResgateSubNiveisResult> SubNiveis { get; set; }
    }

    public class BuscaResgateSubNiveisResult
    {
        public BuscaResgateNivelResult Nivel2 { get; set; }

        public List<BuscaResgateNivelResult> Nivel3 { get; set; }
    }
}
