using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo para obter preço de venda de modelo
    /// </summary>
    public class ObterModeloPrecoVendaRequestModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código do modelo
        /// </summary>
        [Required]
        [Column("MODELO")]
        public string Modelo { get; set; }
    }
}
