/*
 * Models for listing the defective parts of a service order. The request's status codes are
 * checked against fixed single-character patterns. The response inherits OfiPecaDefeituosaModel
 * and adds the inverted code, public item code, description and department.
 */
using Swashbuckle.AspNetCore.Filters;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterPecaDefeituosaPorOSRequestModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// RegularExpression validates the char through its string form and must match the whole
        /// value, so only a single '1' to '5' passes; '6' or '0' fails.
        /// </summary>
        [Required]
        [RegularExpression(@"[12345]", ErrorMessage = "1 -> Aberto " +
            " 2 -> Enviada para " +
            " o Frente Caixa para emissão da nf de entrada " +
            " 3 -> NF Entrada emitida " +
            " 4 -> Enviada para " +
            " o Frente Caixa para emissão da nf de saida " +
            " 5 -> NF Saida emitida")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }
        /// <summary>
        /// The same whole-value match allows only '1', '2' or '3'.
        /// </summary>
        [Required]
        [RegularExpression(@"[123]", ErrorMessage = "1 -> Devolver a fábrica " +
            " 2 -> Aguardar análise do representante " +
            " 3 -> Escrapeamento, nao devolver")]
        [Column("SITUACAO_ENVIO")]
        public char SituacaoEnvio { get; set; }
        [Required]
        [Column("NRO_LANCAMENTO")]
        public int NroLancamento { get; set; }
    }

    /// <summary>
    /// Only the MaxLength limits on CodigoInvertido (40) and DesItemEstoque (90) carry validation
    /// among the added fields.
    /// </summary>
    public class ObterPecaDefeituosaPorOSResponseModel : OfiPecaDefeituosaModel
    {
        [MaxLength(40)]
        [Column("CODIGO_INVERTIDO")]
        public string CodigoInvertido { get; set; }
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
        [MaxLength(90)]
        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }
    }
}
