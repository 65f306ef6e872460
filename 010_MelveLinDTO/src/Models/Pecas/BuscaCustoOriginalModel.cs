using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Average cost and billed quantity for looking up original cost. The cost is a decimal and the
    /// quantity a double, so they need a cast before multiplying.
    /// </summary>
    public class BuscaCustoOriginalModel
    {
        /// <summary>
        /// VALOR DO CUSTO MEDIO DA PEÇA, OU SEJA, PARA CADA UNIDADE COMPRADA OU DEVOLVIDA COMO TRANSFERENCIA ENTRE REVENDAS E' RECALCULADO, UTILIZANDO-SE FORMULA EXISTENTE, O CUSTO MEDIO DA PECA.
        /// </summary>
        public decimal? ValCustoMedio { get; set; }

        /// <summary>
        /// QUANTIDADE QUE O CLIENTE ESTA FACTURANDO A PEÇA.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }
    }
}
