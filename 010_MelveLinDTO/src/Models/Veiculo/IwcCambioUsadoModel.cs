using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
	/// Model da tabela IWC_Cambio_Usado
	/// </summary>
	public class IwcCambioUsadoModel
    {
        /// <summary>
        /// Dataset: Sistema
        /// DataType: Integer 32769
        /// Property Name: CAMBIO
        /// </summary> 

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("CAMBIO")]
        public int Cambio { get; set; }

        /// <summary>
        /// Dataset: Sistema
        /// DataType: String 30 "WOL_CLASS"
        /// Property Name: DES_CAMBIO
        /// </summary> 
        [MaxLength(50)]
        [Column("DES_CAMBIO")]
        public string DesCambio { get; set; }
    }
}
