/*
 * Describes subgroup rows keyed by CodGrupo and CodSubgrupo: the base holds the pair, the full
 * model adds a required DesSubgrupo of at most 22 characters, and the update model keeps the old
 * pair beside the new values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaSubgrupoNegocioBaseModel
{
        /// <summary>
        /// CodGrupo ranges 0..999 and CodSubgrupo 0..99999; for example CodSubgrupo 100000 fails
        /// with the five-digit message.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("COD_GRUPO")]
        public int CodGrupo { get; set; }
        /////////////////////////////////////////////////////////////////
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("COD_SUBGRUPO")]
        public int CodSubgrupo { get; set; }
}

public class ScaSubgrupoNegocioModel : ScaSubgrupoNegocioBaseModel
{
        [Required]
        [MaxLength(22)]
        [Column("DES_SUBGRUPO")]
        public string DesSubgrupo { get; set; }
}

// UPDATE -----------------------------------------------

public class ScaSubgrupoNegocioUpdateModel : ScaSubgrupoNegocioModel
{
    public int OriginalCodGrupo { get; set; }
    public int OriginalCodSubgrupo { get; set; }

    /// <summary>
    /// Takes the old pair from registroOriginal and the new pair and description from registroBase,
    /// so a row can be given a new key while OriginalCodGrupo and OriginalCodSubgrupo still hold
    /// the old one; null for either argument throws.
    /// </summary>
    public ScaSubgrupoNegocioUpdateModel(
            ScaSubgrupoNegocioModel registroBase,
            ScaSubgrupoNegocioBaseModel registroOriginal
        )
    {
          OriginalCodGrupo = registroOriginal.CodGrupo;
          CodGrupo = registroBase.CodGrupo;
          OriginalCodSubgrupo = registroOriginal.CodSubgrupo;
          CodSubgrupo = registroBase.CodSubgrupo;
          DesSubgrupo = registroBase.DesSubgrupo;
    }
}

public class ScaSubgrupoNegocioEstruturaUpdateModel
{
    public ScaSubgrupoNegocioModel? NovosDadosRegistro { get; set; }
    public ScaSubgrupoNegocioBaseModel? IdentificadorRegistro { get; set; }
}
