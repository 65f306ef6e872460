/*
 * Describes one achievement by name, description, count and value, and exposes the value as
 * display text.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.VEP
{
    public class ConquistaVendedorModel
    {
        public string Nome {  get; set; }
        
        public string Descricao {  get; set; }

        public int Quantidade { get; set; }

        public decimal Valor { get; set; }

        /// <summary>
        /// Calls the Arredonda extension with 2 before F2 formatting, so the text always shows two
        /// decimals; the decimal separator comes from the current culture.
        /// </summary>
        public string Vendas => $"R$ {Valor.Arredonda(2):F2}";
    }
}
