using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
	/// Model da tabela ICA_COMBUSTIVEL
	/// </summary>
	public class IcaCombustivelModel
    {
        /// <summary>
        /// Dataset: Sistema
        /// DataType: Integer 32769
        /// Property Name: COMBUSTIVEL
        /// </summary> 

        [Required]
        public int Codigo { get; set; }

        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 30 "WOL_CLASS"
        /// Property Name: DES_COMB
        /// </summary> 
        [StringLength(30, MinimumLength = 0)]
        public string Descricao { get; set; }

        
    }
}
