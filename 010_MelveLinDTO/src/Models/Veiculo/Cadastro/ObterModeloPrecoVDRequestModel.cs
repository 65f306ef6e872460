using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo para obter preço de venda direta de modelo
    /// </summary>
    public class ObterModeloPrecoVDRequestModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código do modelo
        /// </summary>
        [Column("MODELO")]
        public string Modelo { get; set; }
    }
}
