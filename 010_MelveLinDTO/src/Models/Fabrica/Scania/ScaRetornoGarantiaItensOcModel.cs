/*
 * Maps rows keyed by IdRetornoGarantiaItensOc, with the models for updating them and for carrying
 * lookup values. ScaRetornoGarantiaItensOcBaseModel holds only the ID;
 * ScaRetornoGarantiaItensOcModel adds the parent IdRetornoGarantia, a three-character TipoCustoMo
 * with its description, claimed and approved values, a factor and sequence fields. The update
 * model pairs the previous ID with the new values so the row can still be located after an ID
 * change. The two request types carry IdRetornoGarantia with TipoCustoMo, the second adding
 * SeqItemCustoMo and ExtrowidCustoMo.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaRetornoGarantiaItensOcBaseModel
    {
        /// <summary>
        /// Range uses its double overload because 9999999999 exceeds int; values from 0 up to ten
        /// digits pass, and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA_ITENS_OC")]
        public long IdRetornoGarantiaItensOc { get; set; }
    }

    public class ScaRetornoGarantiaItensOcModel : ScaRetornoGarantiaItensOcBaseModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA")]
        public long IdRetornoGarantia { get; set; }

        [MaxLength(3)]
        [Column("TIPO_CUSTO_MO")]
        public string TipoCustoMo { get; set; }

        [MaxLength(40)]
        [Column("DESC_CUSTO_MO")]
        public string DescCustoMo { get; set; }

        /// <summary>
        /// Both values are nullable decimals, so a missing approved value stays null rather than
        /// reading as zero.
        /// </summary>
        [Column("VLR_CUSTO_RECLAMADA_MO")]
        public decimal? VlrCustoReclamadaMo { get; set; }

        [Column("VLR_CUSTO_APROVADA_MO")]
        public decimal? VlrCustoAprovadaMo { get; set; }

        [Column("FATOR_CUSTO_MO")]
        public int? FatorCustoMo { get; set; }

        [Column("SEQ_ITEM_CUSTO_MO")]
        public int? SeqItemCustoMo { get; set; }

        [MaxLength(10)]
        [Column("EXTROWID_CUSTO_MO")]
        public string ExtrowidCustoMo { get; set; }
    }

    public class ScaRetornoGarantiaItensOcUpdateModel : ScaRetornoGarantiaItensOcModel
    {
        public long OriginalIdRetornoGarantiaItensOc { get; set; }

        /// <summary>
        /// Only the ID comes from registroOriginal; all other properties, the new ID included, come
        /// from registroBase. Passing null for either argument throws a NullReferenceException.
        /// </summary>
        public ScaRetornoGarantiaItensOcUpdateModel(ScaRetornoGarantiaItensOcModel registroBase, ScaRetornoGarantiaItensOcBaseModel registroOriginal)
        {
            OriginalIdRetornoGarantiaItensOc = registroOriginal.IdRetornoGarantiaItensOc;
            IdRetornoGarantiaItensOc = registroBase.IdRetornoGarantiaItensOc;
            IdRetornoGarantia = registroBase.IdRetornoGarantia;
            TipoCustoMo = registroBase.TipoCustoMo;
            DescCustoMo = registroBase.DescCustoMo;
            VlrCustoReclamadaMo = registroBase.VlrCustoReclamadaMo;
            VlrCustoAprovadaMo = registroBase.VlrCustoAprovadaMo;
            FatorCustoMo = registroBase.FatorCustoMo;
            SeqItemCustoMo = registroBase.SeqItemCustoMo;
            ExtrowidCustoMo = registroBase.ExtrowidCustoMo;
        }
    }

    /// <summary>
    /// The property types match the UpdateModel constructor arguments: the new data and the
    /// record's identifying ID.
    /// </summary>
    public class ScaRetornoGarantiaItensOcEstruturaUpdateModel
    {
        public ScaRetornoGarantiaItensOcModel NovosDadosRegistro { get; set; }

        public ScaRetornoGarantiaItensOcBaseModel IdentificadorRegistro { get; set; }
    }

    /// <summary>
    /// IdRetornoGarantia is required; TipoCustoMo is optional and limited to three characters, for
    /// example a four-character value fails validation.
    /// </summary>
    public class ScaRetornoGarantiaItensBuscaItemOcRequest
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA")]
        public long IdRetornoGarantia { get; set; }

        [MaxLength(3)]
        [Column("TIPO_CUSTO_MO")]
        public string TipoCustoMo { get; set; }
    }

    /// <summary>
    /// Only IdRetornoGarantia is required; the sequence is nullable and ExtrowidCustoMo accepts at
    /// most 10 characters.
    /// </summary>
    public class ScaRetornoGarantiaItensOcRequest
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA")]
        public long IdRetornoGarantia { get; set; }

        [MaxLength(3)]
        [Column("TIPO_CUSTO_MO")]
        public string TipoCustoMo { get; set; }

        [Column("SEQ_ITEM_CUSTO_MO")]
        public int? SeqItemCustoMo { get; set; }

        [MaxLength(10)]
        [Column("EXTROWID_CUSTO_MO")]
        public string ExtrowidCustoMo { get; set; }
    }
}
