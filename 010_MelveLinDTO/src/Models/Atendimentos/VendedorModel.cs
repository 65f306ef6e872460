using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Salesperson, with the id limited to 0..9999999 and the name limited to 50 characters.
    /// </summary>
    public class VendedorModel
    {
        /// <summary>
        /// IDENTIFICAÇÃO DO VENDEDOR (GERADO NO CADASTRO DE VENDEDORES, SUBMENU CADASTROS, MÓDULO INICIAL DO SISTEMA)
        /// </summary>
        [Range(0, 9999999)]
        public int Vendedor { get; set; }

        /// <summary>
        /// NOME DO VENDEDOR
        /// </summary>
        [MaxLength(50)]
        public string Nome { get; set; }
    }
}
