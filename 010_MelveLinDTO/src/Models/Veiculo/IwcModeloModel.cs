/*
 * Two shapes of a model row: a short one with code and 80-character description, and a derived one
 * that adds a nullable brand code and a one-character update flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class IwcModeloSimplificadoModel
    {
        [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos"), Column("MODELO")]
        public int Modelo { get; set; }

        [MaxLength(80), Column("DES_MODELO")]
        public string DesModelo { get; set; }
    }

    public class IwcModeloModel : IwcModeloSimplificadoModel
    {
        [Column("MARCA")]
        public int? Marca { get; set; }

        [Column("ATUALIZADO")]
        public char? Atualizado { get; set; }
    }
}
