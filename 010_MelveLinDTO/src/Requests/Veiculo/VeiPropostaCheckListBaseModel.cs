/*
 * Identifies a proposal checklist entry by Empresa, Revenda, Proposta, Sequencia and Tipo.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiPropostaCheckListBaseModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Proposta { get; set; }

        [Required]
        public int Sequencia { get; set; }
        
        /// <summary>
        /// Required cannot fail on a non-nullable char, so an omitted Tipo stays '\0' and still
        /// passes.
        /// </summary>
        [Required]
        public char Tipo { get; set; }
    }
}
