/*
 * Defines per-fornecedor timing settings keyed by empresa, revenda and fornecedor. Each of
 * frequenciaPedido, tempoEntrega and estoqueSegurancaTe is limited to 0 through 99.99 with at most
 * two decimals. The detail subclass adds nomeFornecedor, and FornecedorTempoEntrega is a flat
 * record of one pedidoCompra, with its dates held as strings, an integer tempoEntrega and a simNao
 * text field.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyFornecedorTempoEntregaModel
    {
        [Key]
        public int empresa { get; set; }

        [Key]
        public int revenda { get; set; }

        [Key]
        public int fornecedor { get; set; }

        /// <summary>
        /// Both checks apply, so 99.99 passes, 99.999 fails the pattern, and 100 fails Range.
        /// </summary>
        [Required]
        [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = @"Valor inválido, informar no maximo 2 casas decimais.")]
        [Range(0, 99.99, ErrorMessage = @"Valor inválido, informar no maximo 99.99")]
        public decimal frequenciaPedido { get; set; }

        [Required]
        [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = @"Valor inválido, informar no maximo 2 casas decimais.")]
        [Range(0, 99.99, ErrorMessage = @"Valor inválido, informar no maximo 99.99")]
        public decimal tempoEntrega { get; set; }

        [Required]
        [RegularExpression(@"^\d+.?\d{0,2}$", ErrorMessage = @"Valor inválido, informar no maximo 2 casas decimais.")]
        [Range(0, 99.99, ErrorMessage = @"Valor inválido, informar no maximo 99.99")]
        public decimal estoqueSegurancaTe { get; set; }
    }

    public class ToyFornecedorTempoEntregaDetalheModel : ToyFornecedorTempoEntregaModel
    {
        public string nomeFornecedor { get; set; }
    }

    public class FornecedorTempoEntrega
    {
        /// <summary>
        /// Stores the five arguments as given; the dates stay as text, so no parsing or format
        /// check happens here.
        /// </summary>
        public FornecedorTempoEntrega(string pedidoCompra, string dataPedido, string dataRecebimento, int tempoEntrega, string simNao)
        {
            this.pedidoCompra = pedidoCompra;
            this.dataPedido = dataPedido;
            this.dataRecebimento = dataRecebimento;
            this.tempoEntrega = tempoEntrega;
            this.simNao = simNao;
        }

        public string pedidoCompra { get; set; }
        public string dataPedido { get; set; }
        public string dataRecebimento { get; set; }
        public int tempoEntrega { get; set; }
        public string simNao { get; set; }
    }
}
