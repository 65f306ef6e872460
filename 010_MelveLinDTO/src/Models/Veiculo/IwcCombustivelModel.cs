/*
 * Maps one fuel row: a required code bounded 0 to 9,999,999 (seven digits) and a description of at
 * most 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class IwcCombustivelModel
    {
        [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos"), Column("COMBUSTIVEL")]
        public int Combustivel { get; set; }

        [MaxLength(50), Column("DES_COMBUSTIVEL")]
        public string DesCombustivel { get; set; }
    }
}
