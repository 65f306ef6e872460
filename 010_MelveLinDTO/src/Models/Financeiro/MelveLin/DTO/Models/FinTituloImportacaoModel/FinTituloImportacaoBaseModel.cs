namespace MelveLin.DTO.Models.Financeiro.MelveLin.DTO.Models.FinTituloImportacaoModel
{
    #region using diretivas
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    #endregion

    /// <summary>
    /// Key columns that identify one imported slip. The update model keeps a second copy of these
    /// as Original* values, so every property here is Required and bounded by length or digit
    /// count.
    /// </summary>
    public class FinTituloImportacaoBaseModel
    {
        #region propriedades publicas

        /// <summary>
        /// Obtém ou define o valor da propriedade Empresa.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade Revenda.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade Tipo.
        /// </summary>
        [Required]
        [MaxLength(3)]
        [Column("TIPO")]
        public string Tipo { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade Banco.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("BANCO")]
        public int? Banco { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade NossoNumero.
        /// </summary>
        [Required]
        [Range(0d, 1e+16, ErrorMessage = "Campo pode ter no máximo de 16 digitos")]
        [Column("NOSSO_NUMERO")]
        public long? NossoNumero { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade CpfCnpj.
        /// </summary>
        [Required]
        [MaxLength(14)]
        [Column("CPF_CNPJ")]
        public string CpfCnpj { get; set; }

        /// <summary>
        /// Obtém ou define o valor da propriedade CodigoBarra.
        /// </summary>
        [Required]
        [MaxLength(48)]
        [Column("CODIGO_BARRA")]
        public string CodigoBarra { get; set; }

        #endregion

        #region construtores

        /// <summary>
        /// Inicia uma nova instância da classe <see cref="FinTituloImportacaoBaseModel"/>.
        /// </summary>
        public FinTituloImportacaoBaseModel()
        {
        }

        #endregion
    }
}
