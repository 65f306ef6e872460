/*
 * The five required fields that GerAprovacaoItemUpdateModel tracks as the original key of an
 * approval item: Empresa, Revenda, Aprovacao, Tipo and Ordem.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAprovacaoItemBaseModel
    {

        [Required]
        public int Empresa { get; set; }
		
        [Required]
        public int Revenda { get; set; }
		
        [Required]
        public long Aprovacao { get; set; }
		
        [Required]
        public char Tipo { get; set; }
		
        [Required]
        public int Ordem { get; set; }

    }

}
