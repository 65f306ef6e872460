/*
 * Adds an order origin to the item, month and year key inherited from PecaArmazemModel.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class EncomendaModel : PecaArmazemModel
    {
        /// <summary>
        /// VendasFuturas follows as 2. An unset TipoEncomenda is 0, which matches neither member.
        /// </summary>
        public enum Origem
        {
            RecebimentoFuturo = 1,
            VendasFuturas
        }

        public Origem TipoEncomenda { get; set; }        
    }
}
