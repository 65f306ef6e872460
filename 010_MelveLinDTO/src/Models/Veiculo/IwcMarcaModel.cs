/*
 * Maps one brand row: a code bounded 0 to 99,999 (five digits) and a description of at most 80
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class IwcMarcaModel
    {
        [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"), Column("MARCA")]
        public int Marca { get; set; }

        [MaxLength(80), Column("DES_MARCA")]
        public string DesMarca { get; set; }
    }
}
