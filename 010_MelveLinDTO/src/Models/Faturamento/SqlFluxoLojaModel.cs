/*
 * One row keyed by Empresa, Revenda and Usuario, with Nome and Vendedor strings and four integer
 * Sql counters.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SqlFluxoLojaModel
    {
        public int Empresa { get; set; }
        public string Nome { get; set; }
        public int Revenda { get; set; }
        public int SqlCpOrigemRetorno { get; set; }
        public int SqlFenlemexIcWeb { get; set; }
        /// <summary>
        /// These are integer counts, so a ratio needs a cast before dividing or it truncates.
        /// </summary>
        public int SqlVendasQtd { get; set; }
        public int SqlVendedorContatou { get; set; }
        public int Usuario { get; set; }
        public string Vendedor { get; set; }
    }
}
