using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Model da entidade Tipo de Convênio, contendo os atributos mapeados para a TABELA correspondente do banco de dados.
    /// </summary>
    public class FatTipoConvenioModel
    {
        #region Campos

        /// <summary>
        /// Código da Empresa.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda.
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do Tipo de Convênio.
        /// </summary>
        [Required]
        [Range(1, 999, ErrorMessage = "Deve ser entre 1 e 999")]
        [Column("TIPO_CONVENIO")]
        public int TipoConvenio { get; set; }

        /// <summary>
        /// Descrição do Tipo de Convênio.
        /// </summary>
        [Required]
        [StringLength(30, MinimumLength = 1)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; } = null!;

        /// <summary>
        /// Utiliza política de alçada ou não
        /// </summary>
        [Required]
        [StringLength(1, MinimumLength = 1)]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N -> Não")]
        [Column("USA_POLITICA_ALCADA")]
        public string UsaPoliticaAlcada
        {
            // This must be exactly one character, "S" or "N". The regex has to match the whole
            // value, so lowercase "s" fails, and StringLength rejects longer text. The property
            // has no initializer, so a new instance holds null and fails [Required] until it is
            // set.
            get; set;
        }


        #endregion Campos

    }
}
