/*
 * Extends FatMovimentoCapaDadosModel with Veiculo, a decimal ValTotal and an optional double
 * AliqIcmsCombPobre.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;

    public class ImportaNotaSaidaveiculoModel : FatMovimentoCapaDadosModel
    {
        public string Veiculo { get; set; }

        public decimal ValTotal { get; set; }

        public double? AliqIcmsCombPobre { get; set; }
    }
}
