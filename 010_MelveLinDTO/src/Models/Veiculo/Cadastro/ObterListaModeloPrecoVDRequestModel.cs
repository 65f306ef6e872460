using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    /// <summary>
    /// Modelo para obter lista de preços de venda direta de modelo 
    /// </summary>
    public class ObterListaModeloPrecoVDRequestModel : VeiModeloPrecoVDBaseModel
    {
        /// <summary>
        /// Tipo Venda Venda Direta
        /// </summary>
        [Required]
        [Column("TIPO_VENDA_VD")]
        public string TipoVendaVD { get; set; }
    }
}
