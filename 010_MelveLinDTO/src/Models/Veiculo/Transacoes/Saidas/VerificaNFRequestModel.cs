/*
 * Request to check an invoice against a referenced invoice, each identified by number, series,
 * transaction type and counter. It also carries the modality, S/N answers, contact, user and the
 * shared Config. The invoice identity fields have no Column names, unlike those in the other
 * requests.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class VerificaNFRequestModel : NotaComissaoFIBaseModel
    {
        [Required]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        public int Contador { get; set; }

        /// <summary>
        /// Nullable but Required, as are NfReferencialContador and Contato, so null fails
        /// validation for each of them.
        /// </summary>
        [Required]
        public long? NfReferencialNota { get; set; }

        [Required]
        [MaxLength(5)]
        public string NfReferencialSerie { get; set; }

        [Required]
        [MaxLength(3)]
        public string NfReferencialTransacao { get; set; }

        [Required]
        public int? NfReferencialContador { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char ChkAjusteEstorno { get; set; }

        [Required]
        [Column("MODALIDADE")]
        public char? Modalidade { get; set; }

        /// <summary>
        /// The same two S/N answers also live inside Configuracao, so a request carries each of
        /// them twice.
        /// </summary>
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char RespostaNotaGraos { get; set; }

        [Required]
        [RegularExpression("[SN]", ErrorMessage = "(Apenas valor (S -> Sim  N -> Não))")]
        public char RespostaImportarNota { get; set; }

        [Required]
        public long? Contato { get; set; }

        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Required]
        [Column("CONFIG")]
        public Config Configuracao { get; set; }
    }
}
