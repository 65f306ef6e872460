/*
 * Traffic fine models build on each other: the delete model holds CodigoMulta and Guia, the
 * include model extends it with the fine's details, and the full model adds client name and
 * invoice data. Every field declared lower in the chain is therefore also present, with the same
 * rules, in each model above it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFichaMultaModel : OfiFichaMultaIncluirModel
    {
        /// <summary>
        /// Declared nullable, yet Required rejects null, empty or whitespace names at validation
        /// time, and MaxLength caps them at 70 characters.
        /// </summary>
        [Required]
        [MaxLength(70)]
        public string? NomeCliente { get; set; }
        public int? FaturamentoNumeroNF { get; set; }

        public DateTime? FaturamentoDataNF { get; set; }
    }

    public class OfiFichaMultaExcluirModel : OfiFichaSeguimentoBaseModel
    {
        /// <summary>
        /// A ten-digit code needs long. The range is checked through the double overload, because
        /// 9999999999 does not fit the int one.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long CodigoMulta { get; set; }

        [Required]
        [MaxLength(25)]
        public string Guia { get; set; }
    }

    public class OfiFichaMultaIncluirModel : OfiFichaMultaExcluirModel
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public long? Contrato { get; set; }

        [MaxLength(20)]
        public string? Veiculo { get; set; }
        public int? ContadorVeiculo { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Condutor { get; set; }

        [Required]
        public DateTime DataMulta { get; set; }

        [MaxLength(50)]
        public string? Cidade { get; set; }

        [MaxLength(70)]
        public string? Local { get; set; }

        [MaxLength(900)]
        public string? Descricao { get; set; }

        public DateTime? DataVencimento { get; set; }

        [Required]
        public decimal ValorMulta { get; set; }

        [Required]
        public decimal ValorDesconto { get; set; }

        public decimal? ValorUfir { get; set; }

        /// <summary>
        /// MultaPaga, Recurso, ResponsavelRecurso and Status are required chars, which any value
        /// including '\0' satisfies; the allowed letters are not constrained by these attributes.
        /// </summary>
        [Required]
        public char MultaPaga { get; set; }

        public DateTime? DataAviso { get; set; }

        [Required]
        public char Recurso { get; set; }

        [Required]
        public char ResponsavelRecurso { get; set; }

        public DateTime? DataEnvioRecurso { get; set; }

        [MaxLength(20)]
        public string? ProtocoloDetran { get; set; }

        [MaxLength(900)]
        public string? ObservacaoRecurso { get; set; }
        public int? OrdemLancamento { get; set; }

        [Required]
        public char Status { get; set; }

        [MaxLength(60)]
        public string? ClienteAviso { get; set; }

        [MaxLength(25)]
        public string? SerieMulta { get; set; }
    }
}
