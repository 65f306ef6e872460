/*
 * Flat color row with the same columns as CoresVeiculoModels plus CorClara. Here OcultarRegistro
 * is a nullable char rather than a string, and MaxLength caps the string codes at 10, 40, 5 and 5
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class GetCor
    {
        public int Empresa { get; set; }
        [MaxLength(10)]
        public string Cor { get; set; }
        [MaxLength(40)]
        public string DesCor { get; set; }
        public char? OcultarRegistro { get; set; }
        [MaxLength(5)]
        public string CodigoEstoqueveicMmc { get; set; }
        [MaxLength(5)]
        public string CorDenatran { get; set; }
        public int? IdIcarros { get; set; }
        public char? TipoPintura { get; set; }
        public char? CorClara { get; set; }
    }
}
