/*
 * Version rows in two layers: the base holds the model and version codes, each required and
 * bounded 0 to 9,999,999, and the derived class adds an 80-character description and a
 * one-character update flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class IwcVersaoBaseModel
    {
        [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos"), Column("MODELO")]
        public int Modelo { get; set; }

        [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos"), Column("VERSAO")]
        public int Versao { get; set; }
    }

    public class IwcVersaoModel : IwcVersaoBaseModel
    {
        [MaxLength(80), Column("DES_VERSAO")]
        public string DesVersao { get; set; }

        [Column("ATUALIZADO")]
        public char? Atualizado { get; set; }
    }
}
