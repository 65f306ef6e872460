/*
 * Defines the row shape for part lines under a record keyed by IdRetornoGarantia, and how an
 * update carries both the old and the new line id. ScaRetornoGarantiaItensPecModel adds the line's
 * columns to its base, which supplies IdRetornoGarantiaItensPec. The update model copies a
 * new-data model field by field and keeps the old line id apart. The structure model pairs inputs
 * of the two types that constructor takes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaRetornoGarantiaItensPecModel : ScaRetornoGarantiaItensPecBaseModel
{
        /// <summary>
        /// The bound 9999999999 exceeds int, so the Range(double, double) overload applies and
        /// ten-digit ids validate; 0 lies inside the range, so the long default passes both
        /// Required and Range.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA")]
        public long IdRetornoGarantia { get; set; }
        /////////////////////////////////////////////////////////////////
        [MaxLength(7, ErrorMessage = "Campo pode ter no máximo de 7 caracteres")]
        [Column("ITEM_SCANIA")]
        public string? ItemScania { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("QTD_RECLAMADA_PECA")]
        public int? QtdReclamadaPeca { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("QTD_APROVADA_PECA")]
        public int? QtdAprovadaPeca { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("QTD_RECUSADA_PECA")]
        public int? QtdRecusadaPeca { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_RECLAMADA_PECA")]
        public decimal? VlrReclamadaPeca { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_APROVADA_PECA")]
        public decimal? VlrAprovadaPeca { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("FATOR_PECA")]
        public int? FatorPeca { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("COD_RETORNO_PECA")]
        public int? CodRetornoPeca { get; set; }
        /////////////////////////////////////////////////////////////////
        [MaxLength(100)]
        [Column("DES_ITEM_SCANIA")]
        public string? DesItemScania { get; set; }
}

// UPDATE -----------------------------------------------

public class ScaRetornoGarantiaItensPecUpdateModel : ScaRetornoGarantiaItensPecModel
{
    /// <summary>
    /// Line id before the update, taken from registroOriginal and kept apart from
    /// IdRetornoGarantiaItensPec so the old and new ids travel together.
    /// </summary>
    public long OriginalIdRetornoGarantiaItensPec { get; set; }

    /// <summary>
    /// Both arguments are dereferenced, so null for either throws NullReferenceException. Because
    /// the model derives from the base model, one object can be passed for both when the id is not
    /// changing.
    /// </summary>
    public ScaRetornoGarantiaItensPecUpdateModel(
            ScaRetornoGarantiaItensPecModel registroBase,
            ScaRetornoGarantiaItensPecBaseModel registroOriginal
        )
    {
          OriginalIdRetornoGarantiaItensPec = registroOriginal.IdRetornoGarantiaItensPec;
          // Every property from here on, including the possibly new line id, comes from
          // registroBase; a property added to the model keeps its default in the update model
          // unless a line is added here.
          IdRetornoGarantiaItensPec = registroBase.IdRetornoGarantiaItensPec;
          IdRetornoGarantia = registroBase.IdRetornoGarantia;
          ItemScania = registroBase.ItemScania;
          QtdReclamadaPeca = registroBase.QtdReclamadaPeca;
          QtdAprovadaPeca = registroBase.QtdAprovadaPeca;
          QtdRecusadaPeca = registroBase.QtdRecusadaPeca;
          VlrReclamadaPeca = registroBase.VlrReclamadaPeca;
          VlrAprovadaPeca = registroBase.VlrAprovadaPeca;
          FatorPeca = registroBase.FatorPeca;
          CodRetornoPeca = registroBase.CodRetornoPeca;
          DesItemScania = registroBase.DesItemScania;
    }
}

public class ScaRetornoGarantiaItensPecEstruturaUpdateModel
{
    /// <summary>
    /// Both halves are nullable, so either may be missing; check for null before calling the update
    /// constructor, which would throw.
    /// </summary>
    public ScaRetornoGarantiaItensPecModel? NovosDadosRegistro { get; set; }
    public ScaRetornoGarantiaItensPecBaseModel? IdentificadorRegistro { get; set; }
}
