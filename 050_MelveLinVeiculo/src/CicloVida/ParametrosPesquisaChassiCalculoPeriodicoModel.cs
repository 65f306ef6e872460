/*
 * Groups the search inputs for a chassis: vehicle identifiers, a minimum and maximum date, an
 * extra limit date, and an optional periodic table code.
 */
using System;

namespace MelveLin.Veiculo.CicloVida
{
    public class ParametrosPesquisaChassiCalculoPeriodicoModel
    {
        public string Chassi { get; set; }
        public string Marca { get; set; }
        public string Familia { get; set; }
        public string Modelo { get; set; }
        public DateTime DataMinima { get; set; }
        public DateTime DataMaxima { get; set; }
        public DateTime DataLimiteAuxiliar { get; set; }
        /// <summary>
        /// Nullable, so a search can leave this code unset.
        /// </summary>
        public int? CodigoTabelaPeriodico { get; set; }
    }
}
