/*
 * Splits a record into a base class of Empresa, Revenda and TipoTransacao and a derived class. The
 * derived class adds three required ints and many optional fields grouped by the Mp, Mo, Ter, Enc
 * and NfEnt suffixes. Most optional strings are capped by MaxLength, which lets null through. No
 * property here carries a Column or Range attribute.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndRefBaseModel
    {
        /// <summary>
        /// Required can't fail on a non-nullable int, and there is no Range, so zero or a negative
        /// Empresa or Revenda passes.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }
    }

    public class OfiIndRefModel : OfiIndRefBaseModel
    {
        /// <summary>
        /// TipoIndustrializacao, CategoriaOs and CondicaoPagtoOs are marked Required, but as ints
        /// they can't be null, so an unset value stays 0 and still passes.
        /// </summary>
        [Required]
        public int TipoIndustrializacao { get; set; }

        [Required]
        public int CategoriaOs { get; set; }

        [Required]
        public int CondicaoPagtoOs { get; set; }

        // Os campos abaixo não são obrigatórios.
        public Char? TipoProduto { get; set; }

        /// <summary>
        /// TipoProduto and TipoVeiculo are nullable chars with no attribute, so null or any
        /// character passes.
        /// </summary>
        public Char? TipoVeiculo { get; set; }

        /// <summary>
        /// The Mp, Mo and Ter groups each hold ContaCre and ContaDeb codes of at most 15 characters
        /// plus a HistoricoPadrao int, in both Lcto and Fec variants. Enc has a single such set,
        /// and Mo also has ServicoLctoMo.
        /// </summary>
        [MaxLength(15)]
        public string? ContaCreLctoMp { get; set; }

        [MaxLength(15)]
        public string? ContaDebLctoMp { get; set; }

        public int? HistoricoPadraoLctoMp { get; set; }

        [MaxLength(15)]
        public string? ContaCreFecMp { get; set; }

        [MaxLength(15)]
        public string? ContaDebFecMp { get; set; }

        public int? HistoricoPadraoFecMp { get; set; }

        [MaxLength(15)]
        public string? ContaCreLctoMo { get; set; }

        [MaxLength(15)]
        public string? ContaDebLctoMo { get; set; }

        public int? HistoricoPadraoLctoMo { get; set; }

        [MaxLength(15)]
        public string? ContaCreFecMo { get; set; }

        [MaxLength(15)]
        public string? ContaDebFecMo { get; set; }

        public int? HistoricoPadraoFecMo { get; set; }

        public int? ServicoLctoMo { get; set; }

        [MaxLength(15)]
        public string? ContaCreLctoTer { get; set; }

        [MaxLength(15)]
        public string? ContaDebLctoTer { get; set; }

        public int? HistoricoPadraoLctoTer { get; set; }

        [MaxLength(15)]
        public string? ContaCreFecTer { get; set; }

        [MaxLength(15)]
        public string? ContaDebFecTer { get; set; }

        public int? HistoricoPadraoFecTer { get; set; }

        [MaxLength(15)]
        public string? ContaCreEnc { get; set; }

        [MaxLength(15)]
        public string? ContaDebEnc { get; set; }

        public int? HistoricoPadraoEnc { get; set; }

        /// <summary>
        /// TipoTransacaoNfEnt and ModeloNfEnt are capped at three characters and SerieNfEnt at
        /// five. The int NfEnt fields have no bounds.
        /// </summary>
        [MaxLength(3)]
        public string? TipoTransacaoNfEnt { get; set; }

        public int? CondicaoNfEnt { get; set; }

        public int? ViaTransporteNfEnt { get; set; }

        [MaxLength(3)]
        public string? ModeloNfEnt { get; set; }

        [MaxLength(5)]
        public string? SerieNfEnt { get; set; }

        public int? CodigoTributacaoNfEnt { get; set; }

        /// <summary>
        /// DesTipoTransacao has no attribute, so any length or null passes.
        /// </summary>
        public string? DesTipoTransacao { get; set; }
    }
}
