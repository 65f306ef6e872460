/*
 * Gives the request models Empresa and Revenda; the limits of 0 to 999999 and 0 to 99 apply only
 * when DataAnnotations validation runs.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class MovimentacaoFinanceiraBaseModel
    {
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
    }
}
