/*
 * Describes one service line of an atendimento: identification keys bounded by Range attributes,
 * quantity and unit price, several kinds of discount, and withheld taxes. The computed properties
 * derive the line figures on each read. ValTotal takes the ordinary, franchise and BeltaroPromo
 * discounts off price times quantity and rounds with Arredonda(2). ValTotalImpostos returns the
 * withheld taxes as one negative sum.
 */
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Oficina;
using Newtonsoft.Json;
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoServicosItem
    {
        /// <summary>
        /// Range bounds are inclusive, so Usuario 0 passes, while Empresa and Revenda must be at
        /// least 1.
        /// </summary>
        [Range(0, 99999, ErrorMessage = "Usuário deve ter um máximo de 5 digitos.")]
        public int Usuario { get; set; }

        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }

        [Range(1, 99, ErrorMessage = "Identificador de revenda deve ter um máximo de 2 digitos e ser maior que 0.")]
        public int Revenda { get; set; }

        /// <summary>
        /// The upper bound does not fit an int, so the double Range overload is used; any contact
        /// up to ten digits passes.
        /// </summary>
        [Range(0, 9_999_999_999, ErrorMessage = "Contato deve ter um máximo de 10 digitos.")]
        public long Contato { get; set; }

        [Range(0, 99999, ErrorMessage = "Nro da Solicitação deve ter um máximo de 5 digitos.")]
        public int NroSolicitacao { get; set; }

        [Range(0, 99999, ErrorMessage = "Nro do lançamento deve ter um máximo de 5 digitos.")]
        public int NroLancamento { get; set; }

        [Range(0, 9999999, ErrorMessage = "Nro da OS deve ter um máximo de 7 digitos.")]
        public int? NroOs { get; set; }

        [Range(0, 99999, ErrorMessage = "Código do Kit deve ter um máximo de 5 digitos.")]
        public int? Kit { get; set; }

        [Range(0, 9999999, ErrorMessage = "Código do Serviço deve ter um máximo de 7 digitos.")]
        public int Servico { get; set; }

        /// <summary>
        /// Compared as doubles, so zero passes and any negative quantity fails.
        /// </summary>
        [Range(0.0000, 9999999.0000)]
        public double Quantidade { get; set; }

        public string MaoDeObra { get; set; } = null;

        [MaxLength(40)]
        public string Descricao { get; set; } = null;

        [Range(0, 99999999999.9999)]
        public double ValUnitario { get; set; }

        [Range(0, 99999999999.9999)]
        public double ValDesconto { get; set; }

        /// <summary>
        /// Has no Range check, yet it is subtracted in ValTotal.
        /// </summary>
        public double ValDescontoFranquia { get; set; }
        /// <summary>
        /// Starts as true for every new instance, and a deserialized item keeps true when the input
        /// omits it.
        /// </summary>
        public bool? ObterValorUnitario { get; set; } = true;

        /// <summary>
        /// Adds the BeltaroPromo discount to ValDesconto, counting a null promo as zero; the
        /// franchise discount is not included.
        /// </summary>
        public double ValDescontoTotal => ValDesconto + (ValDescontoBeltaroPromo ?? 0);
        public double? ValDescontoBeltaroPromo { get; set; }
        public double? PerDescontoBeltaroPromo { get; set; }
        /// <summary>
        /// Example: ValUnitario 100, Quantidade 1.5, ValDesconto 10, ValDescontoFranquia 5 and a
        /// null promo give 150 - 15 = 135. Rounding is applied once, after all discounts are
        /// subtracted.
        /// </summary>
        public double ValTotal => (ValUnitario * Quantidade - (ValDesconto + ValDescontoFranquia + (ValDescontoBeltaroPromo ?? 0))).Arredonda(2);
        /// <summary>
        /// Price times quantity with no discount, passed through the same Arredonda(2) call; for
        /// example 20 × 3 gives 60.
        /// </summary>
        public double ValTotalBruto => (ValUnitario * Quantidade).Arredonda(2);
        /// <summary>
        /// Json.NET skips this property both ways, so a deserialized item always has 0 here.
        /// </summary>
        [JsonIgnore]
        public int ServicoSolicitadoSituacao { get; set; }
        public long? IdCesta { get; set; } = null;

        #region Campos para Inclusão de Serviços
        [Range(0, 9999999, ErrorMessage = "Código do Mecânico deve ter um máximo de 7 digitos.")]
        public int? Mecanico { get; set; }
        public string DesMecanico { get; set; } = null;
        #endregion

        public double ValDescontoIrrf { get; set; }
        public double ValPcc { get; set; }
        public double ValIssRetido { get; set; }
        public double ValInssRetido { get; set; }
        /// <summary>
        /// The sign is applied to the whole sum: PCC 10, ISS 5, INSS 0 and IRRF 2 give -17.
        /// </summary>
        public double ValTotalImpostos => (ValPcc + ValIssRetido + ValInssRetido + ValDescontoIrrf) * -1;
        public string MaoDeObraPaf { get; set; } = null;
        public bool? IncluiKit { get; set; } = null;

        public BeltaroPromoItemPromocaoModel BeltaroPromoOpcao { get; set; }


        /// <summary>
        /// Like BeltaroPromoOpcao, this list is null unless assigned, so readers must check for
        /// null.
        /// </summary>
        public List<RateioServicoMecanicoModel> Mecanicos { get; set; } = null;

        [Range(0, 99999999999.9999)]
        public double? FatorGarantiaScania { get; set; }
    }
}
