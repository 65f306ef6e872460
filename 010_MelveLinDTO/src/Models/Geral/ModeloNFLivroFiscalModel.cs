/*
 * Data holder mapped by Column attributes to COD_MODELO_NF_USOFISCAL, DES_MODELO and two flag
 * columns, checked through data annotations.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Geral
{
   public class ModeloNFLivroFiscalModel
   {
      [Required]
      [MaxLength(3, ErrorMessage = "Tamanho máximo do Código Modelo NF Uso Fiscal é de no máximo 3 caracteres.")]
      [Column("COD_MODELO_NF_USOFISCAL")]
      public string codModeloNfUsofiscal { get; set; }
      [MaxLength(100, ErrorMessage = "Tamanho máximo de Descrição do Modelo é de no máximo de 100 caracteres.")]
      [Column("DES_MODELO")]
      public string desModelo { get; set; }
      /// <summary>
      /// The pattern allows only S or N. A null value is not rejected, because RegularExpression
      /// does not test null; the same holds for the next flag.
      /// </summary>
      [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
      [Column("INTEGRACAO_LIVRO_FISCAL")]
      public char? integracaoLivroFiscal { get; set; }
      [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
      [Column("INTEGRA_SPED_PIS_COFINS")]
      public char? integraSpedPisCofins { get; set; }
   }
}
