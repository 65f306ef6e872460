/*
 * Auxiliary solicitação data whose two int fields are validated by DataAnnotations.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiSolicitacaoAux
    {
        public char? TipoServicoOS {get;set;}
        /// <summary>
        /// Range 0 to 99999 limits each value to at most five digits; a negative number or 100000
        /// fails validation.
        /// </summary>
        [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int BrirazoPeca {get;set;}
        [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int ProximoServico { get;set;}
    }
}
