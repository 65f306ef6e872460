/*
 * Holds one day range, DiasInicio to DiasFim, of a commercial policy, together with a payment
 * condition.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinPoliticaDiasModel
    {
        /// <summary>
        /// Required on an int always passes, because an int is never null and 0 is accepted.
        /// </summary>
        [Required]
        public int Empresa {get;set;}
        [Required]
        public int Revenda{get;set;} 
        [Required]
        public int PoliticaComercializacao{get;set;} 
        [Required]
        public int DiasInicio{get;set;}
        [Required]
        public int DiasFim{get;set;}
        [Required]
        public int CondicaoPagamento{get;set;}
    }
}
