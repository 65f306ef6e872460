/*
 * Extends the title key model with boleto identifiers: only IdBoletoStone is required, while
 * status, number and barcode stay optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinBoletoStoneModel : FinTituloChaveModel
    {
        [Required]
        public string IdBoletoStone { get; set; }
        public string StatusBoletoStone { get; set; }
        public string NossoNumeroStone { get; set; }
        public string CodigoDeBarrasStone { get; set; }
    }
}
