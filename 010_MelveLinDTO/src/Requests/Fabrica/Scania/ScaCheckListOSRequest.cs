/*
 * Carries the Empresa, Revenda and NroOS values plus a GerarEmBranco flag, each checked only by
 * attributes.
 */
using System.ComponentModel.DataAnnotations;
using RestSharp;
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCheckListOSRequest 
    {
        /// <summary>
        /// The ranges bound each value by digit count: Empresa up to 999999, Revenda up to 99 and
        /// NroOS up to 9999999.
        /// </summary>
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOS { get; set; }
        /// <summary>
        /// A bool is never null, so Required never fails for it.
        /// </summary>
        [Required(ErrorMessage = "O campo GerarEmBranco é obrigatório.")]
        public bool GerarEmBranco { get; set; }
            

    }
}
