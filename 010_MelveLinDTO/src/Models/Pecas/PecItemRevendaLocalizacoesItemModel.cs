/*
 * Extends the base item key with primary and alternate storage locations, a transfer code, import
 * and margin figures, and the workshop reserve.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaLocalizacoesItemModel : PecItemRevendaBaseModel
    {
        /// <summary>
        /// The primary location strings have no length limit here, unlike their alternates below (2
        /// and 3 characters).
        /// </summary>
        public string LocacaoZona { get; set; }

        public string LocacaoPrateleira { get; set; }

        public int? LocacaoRua { get; set; }

        public int? LocacaoNumero { get; set; }

        public int? LocacaoEstante { get; set; }

        [MaxLength(2)]
        public string LocacaoZonaA { get; set; }

        [MaxLength(3)]
        public string LocacaoPrateleiraA { get; set; }

        public int? LocacaoRuaA { get; set; }

        public int? LocacaoNumeroA { get; set; }

        public int? LocacaoEstanteA { get; set; }

        [MaxLength(20)]
        public string CodItemTransferencia { get; set; }

        /// <summary>
        /// [Required] on a non-nullable double always passes, so an omitted QtdResOficina arrives
        /// as 0.
        /// </summary>
        [Required]
        public double QtdResOficina { get; set; }

        public double? PrcImportacaoCi { get; set; }

        [MaxLength(36)]
        public string CodigoFci { get; set; }

        public double? PctMargemLucro { get; set; }

        public double? EstoqueIdealMadFixoToy { get; set; }
    }
}
