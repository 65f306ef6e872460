/*
 * Validated, column-mapped service record with the main catalog fields: key, labour code and
 * description, model, addition and engineering codes, category, tax code, time unit, municipal
 * code and pricing flags.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /*Caso necessite entidade um pouco maior com mais campos essssncias use
     OfiServicoCompletoModel*/

    public class OfiServicoSimplificadoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Servico allows one more digit than Empresa, so 9999999 passes and 10000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("SERVICO")]
        public int Servico { get; set; }

        [Required]
        [MaxLength(15)]
        [Column("MAODEOBRA")]
        public string Maodeobra { get; set; }

        /// <summary>
        /// Unlike the fields around it, DescricaoMaodeobra carries no Column attribute.
        /// </summary>
        [Required]
        [MaxLength(35)]
        public string DescricaoMaodeobra { get; set; }

        [Required]
        [MaxLength(7)]
        [Column("MODELO_SERVICO")]
        public string ModeloServico { get; set; }

        [MaxLength(8)]
        [Column("ADICIONAL_SERVICO")]
        public string AdicionalServico { get; set; }

        [MaxLength(3)]
        [Column("DETALHAMENTO_ENGENHARIA")]
        public string DetalhamentoEngenharia { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("CATEGORIA_SERVICO")]
        public int CategoriaServico { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CODIGO_TRIBUTACAO")]
        public int CodigoTributacao { get; set; }

        [Required]
        [Column("UNIDADE_TEMPO")]
        public double UnidadeTempo { get; set; }

        [MaxLength(15)]
        [Column("COD_MUNICIPAL")]
        public string CodMunicipal { get; set; }

        /// <summary>
        /// This is a non-nullable char, so when it is not set it holds '\0' rather than null.
        /// </summary>
        [Column("ACRESCIMO_DESCONTO")]
        public char AcrescimoDesconto { get; set; }

        /// <summary>
        /// The range 0 to 9 limits the type to one digit, so 10 fails with the message.
        /// </summary>
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("TIPO_REQUISICAO")]
        public int TipoRequisicao { get; set; }

        /// <summary>
        /// ValServicoUnitario, Ativo and AnoModelo are nullable and carry no validation, so null is
        /// accepted for each of them.
        /// </summary>
        [Column("VAL_SERVICO_UNITARIO")]
        public double? ValServicoUnitario { get; set; }

        [Column("ATIVO")]
        public char? Ativo { get; set; }

        [Column("ANO_MODELO")]
        public int? AnoModelo { get; set; }
    }
}
