/*
 * Parameter DTOs for the workshop module. The full Autoshop model extends the summarised one with
 * selection entries and a service-type list. Smaller classes carry print layouts, per-category
 * defaults, negotiation flags, transaction and service types, department codes and service-desk
 * switches. Several classes store the raw database text or char and expose a computed property
 * that turns it into a bool or an enum. Callers fill the raw property and read the typed one.
 * PermiteNegociacaoParametroModel is the only class here that hides its raw fields from
 * Newtonsoft.Json.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Adds SelRegistro selections for model, fuel, category, colour and mechanic, plus the
    /// service-type list, to every field inherited from the summarised and base Autoshop models.
    /// </summary>
    public class OfiParametroAutoshopModel : OfiParametroResumidoAutoshopModel
    {
        public SelRegistro SelModeloVeiculo { get; set; }
        public SelRegistro SelTipoCombustivel { get; set; }
        public SelRegistro SelCategoriaVeiculo { get; set; }
        public SelRegistro SelCorVeiculo { get; set; }
        public List<OfiTipoServicoParaParametroModel> ListaTipoServico { get; set; }
        public SelRegistro SelMecanico { get; set; }
    }

    /// <summary>
    /// Topmotive login settings. Only Url has a length cap (200 characters); the three identifiers
    /// are unbounded strings.
    /// </summary>
    public class LoginTopmotiveParametros
    {
        [MaxLength(200)]
        public string Url { get; set; }
        public string KatalogId { get; set; }
        public string LanguageId { get; set; }
        public string TraderId { get; set; }
    }

    /// <summary>
    /// Print layout choices for one company and branch. Each layout code is nullable, so a layout
    /// that was not chosen stays null instead of 0.
    /// </summary>
    public class OfiParametrosImpressaoLayoutModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Descricao { get; set; }
        public int? ModeloLayoutOrcamento { get; set; }
        public int? ModeloLayoutRomaneio { get; set; }
        public int? ModeloLayoutOS { get; set; }
        public int? ModeloLayoutOrcamentoBalcao { get; set; }
    }

    /// <summary>
    /// Each category default starts as an empty string rather than null, so code reading an unset
    /// default gets no null reference.
    /// </summary>
    public class PadroesCategoriaModel
    {
        public string PadraoExt { get; set; } = "";
        public string PadraoInt { get; set; } = "";
        public string PadraoRev { get; set; } = "";
        public string PadraoGar { get; set; } = "";
    }

    /// <summary>
    /// The raw char flags are excluded from JSON, so serialized output carries only the four bool
    /// properties below.
    /// </summary>
    public class PermiteNegociacaoParametroModel
    {
        [Newtonsoft.Json.JsonIgnore]
        public char? PERMITE_NEGOCIAR_INT { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public char? PERMITE_NEGOCIAR_EXT { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public char? PERMITE_NEGOCIAR_GAR { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public char? PERMITE_NEGOCIAR_REV { get; set; }
        /// <summary>
        /// Only an uppercase 'S' counts as true. Null, 'N' and a lowercase 's' all give false.
        /// </summary>
        public bool PermiteNegociarInterna => PERMITE_NEGOCIAR_INT == 'S';
        public bool PermiteNegociarExterna => PERMITE_NEGOCIAR_EXT == 'S';
        public bool PermiteNegociarGarantia => PERMITE_NEGOCIAR_GAR == 'S';
        public bool PermiteNegociarRevisao => PERMITE_NEGOCIAR_REV == 'S';
    }

    public class TipoTransacaoParametroModel
    {
        public string TipoTransacaoInterna { get; set; }
        public string TipoTransacaoExterna { get; set; }
        public string TipoTransacaoGarantia { get; set; }
        public string TipoTransacaoExtPecas { get; set; }
        public string TipoTransacaoGarPecas { get; set; }
    }

    public class TipoServicoParametroModel
    {
        public string TipoServicoOsInterna { get; set; }
        public string TipoServicoOsExterna { get; set; }
    }

    public class DescricaoSolicitacaoModel
    {
        public string DesSolicitacaoOsInt { get; set; }
        public string DesSolicitacaoOsExt { get; set; }
    }

    /// <summary>
    /// Adds company, branch and OS type to the fields inherited from BuscaSelRegistro.
    /// </summary>
    public class SelRegistroTipoServico : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoOs { get; set; }
    }

    public class ImpressaoNFVeiculosOSModel
    {
        public string ImpressaoNFVeiculosOSBD { get; set; }
        public Utils.Enums.ImpressaoNFVeiculoOSEnum ImpressaoNFVeiculos
        {
            get
            {
                // Compares the stored text with each member's ObterDescricao() result in the order
                // written, and the first match wins. For example, text equal to UnificaOS's
                // description yields UnificaOS, while text matching none of the three gives
                // NaoUnifica. The switch runs again on every read.
                return ImpressaoNFVeiculosOSBD switch
                {
                    var a when a == Utils.Enums.ImpressaoNFVeiculoOSEnum.NaoImprimir.ObterDescricao() => Utils.Enums.ImpressaoNFVeiculoOSEnum.NaoImprimir,
                    var a when a == Utils.Enums.ImpressaoNFVeiculoOSEnum.UnificaOS.ObterDescricao() => Utils.Enums.ImpressaoNFVeiculoOSEnum.UnificaOS,
                    var a when a == Utils.Enums.ImpressaoNFVeiculoOSEnum.UnificaEOrdenaPorData.ObterDescricao() => Utils.Enums.ImpressaoNFVeiculoOSEnum.UnificaEOrdenaPorData,
                    _ => Utils.Enums.ImpressaoNFVeiculoOSEnum.NaoUnifica
                };
            }
        }
        public string ImprimeBD { get; set; }
        /// <summary>
        /// True only for the exact text "S"; null or any other text gives false.
        /// </summary>
        public bool Imprime => ImprimeBD == "S";
        public string TipoTransacao { get; set; }
        public int CodigoTributacao { get; set; }
        public int CodigoFiscal { get; set; }
        public int CondicaoPagamento { get; set; }
        public string GeraNumeracaoNfOs { get; set; }
    }

    public class ObterDepartamentoParametroModel
    {
        public int? DepartamentoOsInterna { get; set; }
        public int? DepartamentoOsExterna { get; set; }
        public string DepartamentoInternaDebito { get; set; }
    }

    /// <summary>
    /// Non-nullable chars, so an unset switch holds '\0' rather than null.
    /// </summary>
    public class AtendimentoOfiParametroModel
    {
        public char TipoServicoUnico { get; set; }
        public char InformarLocalServico { get; set; }
        public char ConsiderarServicoTorre { get; set; }
    }
}
