/*
 * Column-mapped item stock record. NisItemEstoqueBaseModel holds the key Empresa and ItemEstoque,
 * and NisItemEstoqueModel adds an origin, a volume and its unit, an item code, a minimum order
 * quantity and a delivery unit count.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class NisItemEstoqueBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Unlike Empresa, this key has no Range limit, so any int passes.
        /// </summary>
        [Required]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }

    public class NisItemEstoqueModel : NisItemEstoqueBaseModel
    {
        [Required]
        [Column("ORIGEM_DRABETIX")]
        public string OrigemDrabetix { get; set; }

        [Required]
        [Column("VOLUME")]
        public long Volume { get; set; }

        [Required]
        [Column("VOLUME_UNIDADE")]
        public long VolumeUnidade { get; set; }

        [Required]
        [Column("ITEM_CODE_RIM_DRABETIX")]
        public string ItemCodeRimDrabetix { get; set; }

        [Required]
        [Column("QT_PEDIDO_MINIMO")]
        public long QtPedidoMinino { get; set; }

        [Required]
        [Column("NR_UNIDADE_ENTREGA")]
        public long NrUnidadeEntrega { get; set; }

        /// <summary>
        /// JsonIgnore keeps DtaAlteracao out of JSON in both directions, while Column still maps it
        /// to DTA_ALTERACAO.
        /// </summary>
        [Column("DTA_ALTERACAO")]
        [JsonIgnore]
        public DateTime? DtaAlteracao { get; set; }
    }
}
