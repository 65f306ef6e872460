/*
 * Request keyed by NumeroNotaFiscal, SerieNotaFiscal, TipoTransacao, Contador and Ordem, with two
 * S/N flags, all checked by DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ExcluirItensNotaFiscalRequestModel : NotaComissaoFIBaseModel
    {
        [Column("NUMERO_NOTA_FISCAL")]
        [Required]
        public long NumeroNotaFiscal { get; set; }
        [Column("SERIE_NOTA_FISCAL")]
        public string? SerieNotaFiscal { get; set; }

        /// <summary>
        /// MaxLength(3) fails validation for any TipoTransacao longer than three characters, such
        /// as "ABCD".
        /// </summary>
        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Required]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        [Required]
        [Column("ORDEM")]
        public char Ordem { get; set; }

        /// <summary>
        /// The regex must match the whole value, so only 'S' or 'N' pass. An unset char becomes
        /// "\0", which fails here even though Required alone would accept it.
        /// </summary>
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim --> N --> Não))")]
        public char NotaComissaoFI { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim --> N --> Não))")]
        public char NotaFerramenta { get; set; }
    }
}
