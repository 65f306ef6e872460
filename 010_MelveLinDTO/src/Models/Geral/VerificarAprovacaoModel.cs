/*
 * Reports an approval status as a string, with approved percentages and values all as decimal.
 * GerAprovacaoCompletaModel holds the same percentages as double.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class VerificarAprovacaoModel
    {
        public string Aprovado { get; set; }
        public decimal PerAprovado { get; set; }
        public decimal ValAprovado { get; set; }
        public decimal PerAprovadoMo { get; set; }
        public decimal ValAprovadoMo { get; set; }
    }
}
