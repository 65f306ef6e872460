/*
 * Adds SerieNotaFiscal, Modalidade, Chaves, MenuChamado and TipoTransacao to
 * NotaComissaoFIBaseModel, along with an ImprimeNota flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ValidaSerieRequestModel : NotaComissaoFIBaseModel
    {
        /// <summary>
        /// SerieNotaFiscal has no Required, so an omitted series passes. TipoTransacao is the only
        /// field declared here that can fail, when it is null, empty or longer than three
        /// characters.
        /// </summary>
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }
        [Required]
        public bool ImprimeNota { get; set; }
        [Required]
        [Column("MODALIDADE")]
        public char Modalidade { get; set; }

        [Column("CHAVES")]
        public string? Chaves { get; set; }

        [Required]
        [Column("MENUCHAMADO")]
        public int MenuChamado { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

    }
}
