/*
 * Holds one indicator's goal and realized value and derives the shortfall and two percentages from
 * them.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.VEP
{
    public class GestaoIndicadorVendedorVepModel
    {
        public bool CalculaPercentual { get; set; }

        public string Titulo { get; set; }

        public string Nota { get; set; }

        public decimal Meta { get; set; }

        public decimal Realizado { get; set; }

        /// <summary>
        /// Returns null when Meta is zero or CalculaPercentual is false, which avoids dividing by
        /// zero. For example, Realizado 75 and Meta 200 give 37.5 before Arredonda(2).
        /// </summary>
        public decimal? RealizadoPercentual
        {
            get
            {
                if (Meta != 0 && CalculaPercentual)
                    return (Realizado * 100 / Meta).Arredonda(2);

                return null;
            }
        }

        /// <summary>
        /// Clamped at zero once Realizado reaches Meta; for example, Meta 200 and Realizado 75 give
        /// 125.
        /// </summary>
        public decimal Faltante => Meta > Realizado ? Meta - Realizado : 0;

        /// <summary>
        /// Uses the same guard as RealizadoPercentual. Here 125 * 100 / 200 gives 62.5, and any
        /// over-achievement yields 0.
        /// </summary>
        public decimal? FaltaPercentual 
        {
            get
            {
                if(Meta != 0 && CalculaPercentual) 
                    return(Faltante * 100 / Meta).Arredonda(2);
                
                return null;
            } 
        }
    }
}
