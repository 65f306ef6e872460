/*
 * Extends the ID and MARCA key with a required description, required references by id to an item
 * check and a not-ok option, optional km and time conditions with tolerances, several list strings
 * and an ATIVO flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobSolicitacaoModel : VwbMobSolicitacaoBaseModel
    {
        [Required]
        [MaxLength(400)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Not required, so a null list passes; MaxLength only checks a string that is present.
        /// </summary>
        [MaxLength(100)]
        [Column("LISTA_MIDIAS")]
        public string ListaMidias { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("ID_ITEMCHECK")]
        public int IdItemcheck { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("ID_OPCAONOK")]
        public int IdOpcaonok { get; set; }

        /// <summary>
        /// Nullable char, so OPERACAO may be left unset independently of the conditions below.
        /// </summary>
        [Column("OPERACAO")]
        public char? Operacao { get; set; }

        /// <summary>
        /// Each condition and tolerance is a nullable int, so km and time rules can be given
        /// separately or not at all.
        /// </summary>
        [Column("CONDICAO_KM")]
        public int? CondicaoKm { get; set; }

        [Column("TOLERANCIA_KM")]
        public int? ToleranciaKm { get; set; }

        [Column("CONDICAO_TEMPO")]
        public int? CondicaoTempo { get; set; }

        [Column("TOLERANCIA_TEMPO")]
        public int? ToleranciaTempo { get; set; }

        [MaxLength(100)]
        [Column("LISTA_CODIGO_PPSO")]
        public string ListaCodigoPpso { get; set; }

        [MaxLength(100)]
        [Column("LISTA_VIDEOS")]
        public string ListaVideos { get; set; }

        [Column("TIPO_CLASSIFICACAO")]
        public int? TipoClassificacao { get; set; }

        [MaxLength(200)]
        [Column("LISTA_MIDIA_DESCRICAO")]
        public string ListaMidiaDescricao { get; set; }

        [Required]
        [Column("ATIVO")]
        public char Ativo { get; set; }

    }
}
