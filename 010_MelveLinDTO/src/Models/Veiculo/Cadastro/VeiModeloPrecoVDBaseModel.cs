using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo base para preço de venda direta de modelo
    /// </summary>
    public class VeiModeloPrecoVDBaseModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do modelo
        /// </summary>
        [Required]
        [Column("MODELO")]
        public string Modelo { get; set; }
    }
}
