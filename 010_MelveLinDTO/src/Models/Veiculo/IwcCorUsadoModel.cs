/*
 * Maps one color row: a code bounded 0 to 9,999,999 (seven digits) and a description of at most 50
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class IwcCorUsadoModel
    {
        [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos"), Column("COR")]
        public int Cor { get; set; }

        [MaxLength(50), Column("DES_COR")]
        public string DesCor { get; set; }
    }
}
