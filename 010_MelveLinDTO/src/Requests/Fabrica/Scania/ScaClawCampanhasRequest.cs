/*
 * Groups Empresa, Revenda, Chassi and Campanha values, validated only by attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaClawCampanhasRequest
    {
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa {get;set;}
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda {get;set;}

        /// <summary>
        /// Chassi may be null or up to 7 characters, and nothing marks it as required.
        /// </summary>
        [StringLength(7, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
		public string Chassi {get;set;}

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
		public int Campanha {get;set;}


    }
}
