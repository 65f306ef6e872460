/*
 * Maps rows keyed by IdRetornoGarantiaItensMo and the request shapes that carry lookup values for
 * them. ScaRetornoGarantiaItensMoBaseModel holds just that ID; ScaRetornoGarantiaItensMoModel adds
 * the parent IdRetornoGarantia, the Maodeobra code and description, claimed and approved
 * quantities and values, and sequence fields. The update model keeps the previous ID beside the
 * new values so the row can be found even if its ID changes. The two request types carry
 * IdRetornoGarantia and Maodeobra, and the second also SeqItemMo and ExtowidMo.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaRetornoGarantiaItensMoBaseModel
    {
        /// <summary>
        /// The upper bound does not fit in an int, so the double overload of Range is used;
        /// 9999999999 passes and 10000000000 fails with the ten-digit message.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA_ITENS_MO")]
        public long IdRetornoGarantiaItensMo { get; set; }
    }

    public class ScaRetornoGarantiaItensMoModel : ScaRetornoGarantiaItensMoBaseModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA")]
        public long IdRetornoGarantia { get; set; }

        [MaxLength(15)]
        [Column("MAODEOBRA")]
        public string Maodeobra { get; set; }

        [MaxLength(40)]
        [Column("DES_MAODEOBRA")]
        public string DesMaodeobra { get; set; }

        [Column("QTD_RECLAMADA_MO")]
        public int? QtdReclamadaMo { get; set; }

        [Column("QTD_APROVADA_MO")]
        public int? QtdAprovadaMo { get; set; }

        /// <summary>
        /// Amounts are nullable decimals, while quantities and FatorMo are nullable ints, so an
        /// absent value stays null rather than becoming zero.
        /// </summary>
        [Column("VLR_RECLAMADA_MO")]
        public decimal? VlrReclamadaMo { get; set; }

        [Column("VLR_APROVADA_MO")]
        public decimal? VlrAprovadaMo { get; set; }

        [Column("FATOR_MO")]
        public int? FatorMo { get; set; }

        [Column("SEQ_ITEM_MO")]
        public int? SeqItemMo { get; set; }

        [MaxLength(10)]
        [Column("EXTOWID_MO")]
        public string ExtowidMo { get; set; }
    }

    public class ScaRetornoGarantiaItensMoUpdateModel : ScaRetornoGarantiaItensMoModel
    {
        public long OriginalIdRetornoGarantiaItensMo { get; set; }

        /// <summary>
        /// Only the ID is read from registroOriginal; every other property, including the new ID,
        /// comes from registroBase. A null argument throws a NullReferenceException.
        /// </summary>
        public ScaRetornoGarantiaItensMoUpdateModel(ScaRetornoGarantiaItensMoModel registroBase, ScaRetornoGarantiaItensMoBaseModel registroOriginal)
        {
            OriginalIdRetornoGarantiaItensMo = registroOriginal.IdRetornoGarantiaItensMo;
            IdRetornoGarantiaItensMo = registroBase.IdRetornoGarantiaItensMo;
            IdRetornoGarantia = registroBase.IdRetornoGarantia;
            Maodeobra = registroBase.Maodeobra;
            DesMaodeobra = registroBase.DesMaodeobra;
            QtdReclamadaMo = registroBase.QtdReclamadaMo;
            QtdAprovadaMo = registroBase.QtdAprovadaMo;
            VlrReclamadaMo = registroBase.VlrReclamadaMo;
            VlrAprovadaMo = registroBase.VlrAprovadaMo;
            FatorMo = registroBase.FatorMo;
            SeqItemMo = registroBase.SeqItemMo;
            ExtowidMo = registroBase.ExtowidMo;
        }
    }

    /// <summary>
    /// The property types match the UpdateModel constructor arguments: new data and the identifying
    /// ID.
    /// </summary>
    public class ScaRetornoGarantiaItensMoEstruturaUpdateModel
    {
        public ScaRetornoGarantiaItensMoModel NovosDadosRegistro { get; set; }

        public ScaRetornoGarantiaItensMoBaseModel IdentificadorRegistro { get; set; }
    }


    /// <summary>
    /// Only IdRetornoGarantia is required; Maodeobra is optional and limited to 15 characters.
    /// </summary>
    public class ScaRetornoGarantiaItensBuscaItemMoRequest
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA")]
        public long IdRetornoGarantia { get; set; }

        [MaxLength(15)]
        [Column("MAODEOBRA")]
        public string Maodeobra { get; set; }
    }
    /// <summary>
    /// Repeats the previous request's fields and adds the optional SeqItemMo and ExtowidMo;
    /// ExtowidMo accepts at most 10 characters.
    /// </summary>
    public class ScaRetornoGarantiaItensMoRequest
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA")]
        public long IdRetornoGarantia { get; set; }

        [MaxLength(15)]
        [Column("MAODEOBRA")]
        public string Maodeobra { get; set; }

        [Column("SEQ_ITEM_MO")]
        public int? SeqItemMo { get; set; }

        [MaxLength(10)]
        [Column("EXTOWID_MO")]
        public string ExtowidMo { get; set; }
    }
}
