/*
 * Receives location parts through write-only properties and exposes them only as one combined
 * string, along with availability quantities.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaDadosReferenciaNaSelecaoModel
    {
        public double QuantidadeDisponivel { get; set; }

        public double QuantidadePertenceTerceiros { get; set; }

        [MaxLength(2)]
        public string Zona { private get; set; }

        public int Rua { private get; set; }

        public int Estante { private get; set; }

        [MaxLength(3)]
        public string Prateleira { private get; set; }

        public int Numero { private get; set; }

        /// <summary>
        /// Joins the five parts with single spaces. For example, Zona "A", Rua 3, Estante 12,
        /// Prateleira "B" and Numero 5 give "A 3 12 B 5". A null string part leaves its slot blank,
        /// and unset ints show as 0.
        /// </summary>
        public string Localizacao
        {
            get
            {                
                return $"{Zona} {Rua} {Estante} {Prateleira} {Numero}";

            }
        }
    }
}
