/*
 * Request shapes for the Motor calls: changing an option, describing an attendance, and applying a
 * card or a coupon. Every one carries Cliente. All but BeltaroPromoMotorDadosAtendimento also
 * carry a DadosIdentificacaoAtendimentoModel identifier. The card and coupon requests add two
 * nullable flags.
 */
using MelveLin.DTO.Models.Geral;
using System.Xml.Serialization;

namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    public class BeltaroPromoMotorAlteraOpcaoModel
    {
        /// <summary>
        /// Nullable, so a request can leave Option out and receive null rather than 0.
        /// </summary>
        public int? Option { get; set; }
        public int Cliente { get; set; }
        public DadosIdentificacaoAtendimentoModel Identificador { get; set; }
    }

    public class BeltaroPromoMotorDadosAtendimento
    {
        public int CodigoOrigem { get; set; }
        public int Cliente { get; set; }
        public string TipoServicoOS { get; set; }
    }

    public class BeltaroPromoMotorCartaoRequest
    {
        public DadosIdentificacaoAtendimentoModel Identificador { get; set; }
        public int Cliente { get; set; }
        public DTO.Models.BeltaroPromo.Motor.BeltaroPromoCartaoModel Cartao { get; set; }
        public bool? SomaIcmsNormalEmNotaPecaImportada { get; set; }
        public bool? ConsiderarCustoFinanceiro { get; set; }
    }

    public class BeltaroPromoMotorCupomRequest
    {
        public DadosIdentificacaoAtendimentoModel Identificador { get; set; }
        public DTO.Models.BeltaroPromo.Motor.BeltaroPromoCupomModel Cupom { get; set; }
        /// <summary>
        /// This type is BeltaroPromoDadosAtendimentoModel from the Requests namespace, not the
        /// BeltaroPromoMotorDadosAtendimento declared above.
        /// </summary>
        public Requests.BeltaroPromo.Motor.BeltaroPromoDadosAtendimentoModel Atendimento { get; set; }
        public int Cliente { get; set; }
        public bool? SomaIcmsNormalEmNotaPecaImportada { get; set; }
        public bool? ConsiderarCustoFinanceiro { get; set; }
    }
}
