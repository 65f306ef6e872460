/*
 * Request and response models for consulting defective parts by service order. The request names
 * company, dealer, NroSg, order and entry number, with an optional brand. The response returns the
 * part's identity, quantity and price, its dates and status codes, weights, invoice contacts and
 * the price variants.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterConPecaDefPorOSRequestModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }
        /// <summary>
        /// NroOs is nullable but Required, so a null value fails validation even though the type
        /// allows it.
        /// </summary>
        [Required]
        [Column("NRO_OS")]
        public int? NroOs { get; set; }
        [Required]
        [Column("NRO_LANCAMENTO")]
        public int NroLancamento { get; set; }
        /// <summary>
        /// Marca is the only optional filter, so a null value passes.
        /// </summary>
        [Column("MARCA")]
        public string? Marca { get; set; }
    }

    public class ObterConPecaDefPorOSResponseModel
    {
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
        [MaxLength(90)]
        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }
        /// <summary>
        /// Quantity and unit price are doubles here, while weights and PrecoGarantia are decimals.
        /// </summary>
        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }
        [Required]
        [Column("PRC_UNITARIO")]
        public double PrcUnitario { get; set; }
        [Column("DTA_VENDA")]
        public DateTime? DtaVenda { get; set; }
        [Column("DTA_CERTIFICADO_GAR")]
        public DateTime? DtaCertificadoGar { get; set; }
        [Required]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }
        /// <summary>
        /// Required cannot reject a char, because it always holds a value; a default char arrives
        /// as '\0'.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }
        [Column("SITUACAO_ENVIO")]
        public char? SituacaoEnvio { get; set; }
        [Column("PESO_ITEM")]
        public decimal PesoItem { get; set; }
        [Column("PESO_EMBALAGEM")]
        public decimal PesoEmbalagem { get; set; }
        [Column("CONTATO_NOTA_REC")]
        public long? NotaRec { get; set; }
        [Column("CONTATO_NOTA_REM")]
        public long? NotaRem { get; set; }
        /// <summary>
        /// This Range on a response property takes effect only if the response itself is validated.
        /// </summary>
        [Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
        [Column("PRECO_PUBLICO_ATUAL")]
        public double? PrecoPublicoAtual { get; set; }
        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }
        [Column("PRECO_A_VISTA")]
        public decimal? PrecoAVista { get; set; }
        [Column("CODIGO_TRIBUTACAO")]
        public int? CodigoTributacao { get; set; }
    }
}
