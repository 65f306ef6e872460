using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Modelo base para SaveMobCategoriaCheckout
    /// </summary>
    public class MobCategoriaCheckoutBaseModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(0, 999999)]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da categoria
        /// </summary>
        [Required]
        [Range(0, 99999)]
        [Column("CATEGORIA")]
        public int Categoria { get; set; }
    }

    /// <summary>
    /// Modelo de dados da API SaveMobCategoriaCheckout
    /// </summary>
    public class MobCategoriaCheckoutModel : MobCategoriaCheckoutBaseModel
    {
        /// <summary>
        /// Descrição da categoria
        /// </summary>
        [MaxLength(100)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Define se o registro está ativo
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim, N -> Não")]
        [Column("ATIVO")]
        public char Ativo { get; set; }

        /// <summary>
        /// URL da imagem da categoria
        /// </summary>
        [Column("IMAGEM")]
        public string Imagem { get; set; }

        /// <summary>
        /// Código da montadora (referente ao cadastro na tabela VeiMontadoras)
        /// </summary>
        [Range(0, 99999999)]
        [Column("ID_MONTADORA")]
        public int? IdMontadora { get; set; }

        /// <summary>
        /// Gui Marca do veículo
        /// </summary>
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }
    }
}
