/*
 * Defines the records for the ScaAreaAtuacao table, mapped column by column through [Column].
 * ScaAreaAtuacaoBaseModel holds the three key fields, EMPRESA, REVENDA and IBGE.
 * ScaAreaAtuacaoModel adds length-limited text fields. For an update,
 * ScaAreaAtuacaoEstruturaUpdateModel carries the new data and the identifier of the existing row.
 * ScaAreaAtuacaoUpdateModel pairs the new key values with the original ones.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaAreaAtuacaoBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("IBGE")]
        public int IBGE { get; set; }
    }

    public class ScaAreaAtuacaoModel : ScaAreaAtuacaoBaseModel
    {
        /// <summary>
        /// StringLength fills {0} with the field name and {1} with the limit. A six-character
        /// NumeroDn yields a message citing 5.
        /// </summary>
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("NUMERO_DN")]
        public string NumeroDn { get; set; }

        [StringLength(2, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("UF")]
        public string UF { get; set; }

        [StringLength(35, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("MUNICIPIO")]
        public string MUNICIPIO { get; set; }
    
    }

    public class ScaAreaAtuacaoUpdateModel : ScaAreaAtuacaoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalIBGE { get; set; }
    

        /// <summary>
        /// Copies only the key fields. Original* come from registroOriginal and the current keys
        /// from registroBase, so NumeroDn, UF and MUNICIPIO stay null. Both arguments must be
        /// non-null.
        /// </summary>
        public ScaAreaAtuacaoUpdateModel(ScaAreaAtuacaoModel registroBase, ScaAreaAtuacaoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalIBGE = registroOriginal.IBGE;
            IBGE = registroBase.IBGE; 
        }
    }

    /// <summary>
    /// Request shape for an update: NovosDadosRegistro holds the new values and
    /// IdentificadorRegistro the keys of the row to change.
    /// </summary>
    public class ScaAreaAtuacaoEstruturaUpdateModel
    {
        public ScaAreaAtuacaoModel NovosDadosRegistro { get; set; }
        public ScaAreaAtuacaoBaseModel IdentificadorRegistro { get; set; }
    }
}
