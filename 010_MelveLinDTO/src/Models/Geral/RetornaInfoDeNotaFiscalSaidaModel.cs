/*
 * Extends FatMovimentoCapaDadosModel with Veiculo, Vendedor, NovoUsado and a SubtipoTransacao held
 * as char?, where EntradasImportaNfe uses a string.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;

    public class RetornaInfoDeNotaFiscalSaidaModel : FatMovimentoCapaDadosModel
    {
        public string Veiculo { get; set; }

        public int Vendedor { get; set; }

        public char? NovoUsado { get; set; }

        public char? SubtipoTransacao { get; set; }
    }
}
