using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
	/// Model da tabela IWC_CLASSIFICACAOBASE
	/// </summary>
	public class IwcClassificacaoBaseModel
    {
        /// <summary>
        /// Dataset: Sistema
        /// DataType: Small Integer 4 "32768"
        /// Property Name: EMPRESA 
        /// </summary> 
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 20 "WOL_CLASSIFICACAOBASE"
        /// Property Name: VEICULO
        /// </summary> 
        [Required]
        [MaxLength(20)]
        [Column("VEICULO")]
        public string Veiculo { get; set; }        
    }
}
