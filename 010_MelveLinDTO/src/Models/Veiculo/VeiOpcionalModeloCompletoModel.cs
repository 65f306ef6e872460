/*
 * Maps the full optional-per-model row to its columns, with required keys, a required price and a
 * public code of at most six characters. It also adds the SelRegistroDuplicaOpcionalRequest and
 * DuplicaOpcionalModeloRequest shapes, plus a result holding one visibility flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionalModeloCompletoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("OPCIONAL")]
        public int Opcional { get; set; }

        [Required]
        [Column("VAL_OPCIONAL")]
        public decimal ValOpcional { get; set; }

        /// <summary>
        /// MaxLength(6) allows up to six characters, so "ABC123" passes and "ABC1234" fails.
        /// </summary>
        [Required]
        [MaxLength(6)]
        [Column("OPCIONAL_PUB")]
        public string OpcionalPub { get; set; }

        [Column("VAL_WEB")]
        public decimal? ValWeb { get; set; }

        [Column("PRECO_INDEXADO")]
        public decimal? PrecoIndexado { get; set; }

        [Column("OPCIONAL_USADO")]
        public int? OpcionalUsado { get; set; }

        [Column("OPCIONAL_NOVO")]
        public int? OpcionalNovo { get; set; }

        [Column("OPCIONAL_FVA_VW")]
        public int? OpcionalFvaVw { get; set; }

        /// <summary>
        /// DesOpcional has no Column attribute, unlike the fields above.
        /// </summary>
        public string DesOpcional { get; set; }
    }

    public class SelRegistroDuplicaOpcionalRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Opcional { get; set; }
        public string Selecionados { get; set; }
    }

    /// <summary>
    /// Unlike SelRegistroDuplicaOpcionalRequest, this shape adds Modelo and carries no attributes,
    /// so nothing here is checked on binding.
    /// </summary>
    public class DuplicaOpcionalModeloRequest
    {
        public int Empresa { get; set; }
        public int Opcional { get; set; }
        public string Modelo { get; set; }
        public string Selecionados { get; set; }
    }

    public class ObterInputVisiveisOpcionalModeloResult
    {
        /// <summary>
        /// A single flag, which is false when absent.
        /// </summary>
        public bool OpcionalVW { get; set; }
    }
}
