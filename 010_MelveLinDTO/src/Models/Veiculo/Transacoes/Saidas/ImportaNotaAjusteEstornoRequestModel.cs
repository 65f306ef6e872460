/*
 * Request to import an adjustment or reversal note. It carries the invoice identity, an S/N
 * reversal flag, an optional contact, the user and a nested Config. Config bundles the user again
 * with print and return flags and two S/N answers. The same Config class is reused by the totalize
 * and verify requests.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ImportaNotaAjusteEstornoRequestModel : NotaComissaoFIBaseModel
    {

        [Required]
        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaFiscal { get; set; }

        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Required]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so only 'S' or 'N' passes. A lowercase 's' or
        /// the default '\0' fails.
        /// </summary>
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char ChkAjusteEstorno { get; set; }

        public long? Contato { get; set; }

        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        /// <summary>
        /// Required rejects a null Config.
        /// </summary>
        [Required]
        [Column("CONFIG")]
        public Config Configuracao { get; set; }
    }

    public class Config
    {
        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Required]
        public bool ImprimeNota { get; set; }

        [Required]
        public bool Devolucao { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char RespostaNotaGraos { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char RespostaImportarNota { get; set; }
    }
}
