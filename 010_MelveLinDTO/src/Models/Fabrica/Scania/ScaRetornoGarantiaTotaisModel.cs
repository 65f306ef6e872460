/*
 * Totals rows in the same three-shape pattern: a key of IdRetornoGarantiaTotais, a full model that
 * adds IdRetornoGarantia, TipoCustoPeca and two decimal sums, and an update model built from new
 * data plus the old key, with a wrapper holding both.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaRetornoGarantiaTotaisBaseModel
{
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA_TOTAIS")]
        public long IdRetornoGarantiaTotais { get; set; }
}

public class ScaRetornoGarantiaTotaisModel : ScaRetornoGarantiaTotaisBaseModel
{
        /// <summary>
        /// IdRetornoGarantia is a plain column here, not the key. TipoCustoPeca must be non-empty
        /// and at most 3 characters, since Required rejects null, empty and whitespace strings.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA")]
        public long IdRetornoGarantia { get; set; }
        /////////////////////////////////////////////////////////////////
        [Required]
        [MaxLength(3)]
        [Column("TIPO_CUSTO_PECA")]
        public string TipoCustoPeca { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_TOTAL_RECL_PECA")]
        public decimal? VlrTotalReclPeca { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_TOTAL_APROVADA_PECA")]
        public decimal? VlrTotalAprovadaPeca { get; set; }
}

// UPDATE -----------------------------------------------

public class ScaRetornoGarantiaTotaisUpdateModel : ScaRetornoGarantiaTotaisModel
{
    public long OriginalIdRetornoGarantiaTotais { get; set; }

    /// <summary>
    /// Takes only the key from registroOriginal and every property from registroBase; null for
    /// either argument throws. A property added to the totals model needs its own copy line here.
    /// </summary>
    public ScaRetornoGarantiaTotaisUpdateModel(
            ScaRetornoGarantiaTotaisModel registroBase,
            ScaRetornoGarantiaTotaisBaseModel registroOriginal
        )
    {
          OriginalIdRetornoGarantiaTotais = registroOriginal.IdRetornoGarantiaTotais;
          IdRetornoGarantiaTotais = registroBase.IdRetornoGarantiaTotais;
          IdRetornoGarantia = registroBase.IdRetornoGarantia;
          TipoCustoPeca = registroBase.TipoCustoPeca;
          VlrTotalReclPeca = registroBase.VlrTotalReclPeca;
          VlrTotalAprovadaPeca = registroBase.VlrTotalAprovadaPeca;
    }
}

public class ScaRetornoGarantiaTotaisEstruturaUpdateModel
{
    /// <summary>
    /// Nullable halves matching the constructor's parameters; a missing half must be caught before
    /// the constructor is called.
    /// </summary>
    public ScaRetornoGarantiaTotaisModel? NovosDadosRegistro { get; set; }
    public ScaRetornoGarantiaTotaisBaseModel? IdentificadorRegistro { get; set; }
}
