using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Response Cálculo de Pesos dos Itens
    /// </summary>
    public class CalculaPesoItensResponseModel
    {
        /// <summary>
        /// Peso líquido
        /// </summary>
        [Required()]
        [Column("PESO_LIQUIDO")]
        public decimal PesoLiquido { get; set; }

        /// <summary>
        /// Peso bruto
        /// </summary>
        [Required()]
        [Column("PESO_BRUTO")]
        public decimal PesoBruto { get; set; }
    }
}
