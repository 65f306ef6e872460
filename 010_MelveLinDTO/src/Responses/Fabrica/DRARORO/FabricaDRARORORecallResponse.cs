/*
 * Describes recall data in two forms. TRetornoRecall, TRecall, TItemRecall and TStatusRetorno bind
 * an XML reply through XmlSerializer attributes and keep dates as text. The FabricaDRARORO models
 * are the outward shape, with typed dates and renamed fields. FabricaDRARORORecallHistoricoModel
 * copies a TRecall field by field, parsing its two date strings. FabricaDRARORORecallResponseModel
 * groups pending and historical recalls with a list of GerMotivoContatoModel entries.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Responses.Fabrica.DRARORO
{
    /// <summary>
    /// The lists start empty, so callers can add to them or serialize an empty result without null
    /// checks.
    /// </summary>
    public class FabricaDRARORORecallResponseModel
    {
        public List<FabricaDRARORORecallPendenteModel> RecallsPendentes { get; set; } = new List<FabricaDRARORORecallPendenteModel>();
        public List<FabricaDRARORORecallHistoricoModel> RecallsHistorico { get; set; } = new List<FabricaDRARORORecallHistoricoModel>();
        public List<GerMotivoContatoModel> MotivosNaoRealizacao { get; set; } = new List<GerMotivoContatoModel>();
    }

    /// <summary>
    /// Shared base for pending and historical recalls; a DataEfetiva that is never set reads as
    /// DateTime.MinValue.
    /// </summary>
    public class FabricaDRARORORecallModel
    {
        public string? CodigoRecallDpc { get; set; }
        public string? CodigoRecall { get; set; }
        public string? DescricaoRecall { get; set; }
        public DateTime DataEfetiva { get; set; }
        public string? DescricaoDpdc { get; set; }
        public string? NroNewsLetter { get; set; }
        public string? DescricaoFalha { get; set; }
    }
    public class FabricaDRARORORecallPendenteModel : FabricaDRARORORecallModel
    {
        public List<FabricaDRARORORecallItemModel>? Itens { get; set; }

        /// <summary>
        /// This is a nullable bool, while TRecall.Realizado is a string, so filling it from a
        /// TRecall needs a conversion.
        /// </summary>
        public bool? Realizado { get; set; }
    }
    public class FabricaDRARORORecallHistoricoModel : FabricaDRARORORecallModel
    {
        public FabricaDRARORORecallHistoricoModel(){}

        /// <summary>
        /// Both ParseExact calls need exactly fourteen digits laid out as yyyyMMddHHmmss. A null
        /// string throws ArgumentNullException and any other layout throws FormatException, so the
        /// constructor fails instead of leaving a default date.
        /// </summary>
        public FabricaDRARORORecallHistoricoModel(TRecall recall)
        {
            CodigoRecallDpc = recall.CodRecallDPC;
            CodigoRecall = recall.CodRecall;
            DescricaoRecall = recall.DesRecall;
            DataEfetiva = DateTime.ParseExact(recall.DtaEfetiva, "yyyyMMddHHmmss", null);
            DescricaoDpdc = recall.DesDPCD;
            NroNewsLetter = recall.NroNewsletter;
            DescricaoFalha = recall.DesFalha;
            DataRealizacao = DateTime.ParseExact(recall.DtaRecall, "yyyyMMddHHmmss", null);
            NumeroDN = recall.NumeroDN;
            Justificativa = recall.Justificativa;
        }
        
        public DateTime DataRealizacao { get; set; }
        
        public string? NumeroDN { get; set; }
        public string? Justificativa { get; set; }
    }
    public class FabricaDRARORORecallItemModel
    {
        public string? CodigoRecallDpc { get; set; }
        public string? CodigoRecall { get; set; }
        public string? TipoItem { get; set; }
        /// <summary>
        /// Maps codes 1, 2 and 3 to fixed labels and returns any other code unchanged. For example,
        /// "2" gives PECA CONSEQUENCIA, "7" gives "7" and null gives null. It has no setter and is
        /// recomputed on each read.
        /// </summary>
        public string? DescricaoTipoItem
        {
            get
            {
                switch(TipoItem)
                {
                    case "1":
                        return "PECA CAUSADORA";
                    case "2":
                        return "PECA CONSEQUENCIA";
                    case "3":
                        return "MAO DE OBRA";
                    default:
                        return TipoItem;
                }
            }
        }
        public string? CodigoItem { get; set; }
        public decimal Quantidade { get; set; }
        public string? CodigoAplicada { get; set; }
        public decimal QuantidadeAplicada { get; set; }
        public string? ItemMaoObra { get; set; }
        public decimal QuantidadeItemMaoObra { get; set; }
        public string? ItemMaoObraComplementar { get; set; }
    }


    /// <summary>
    /// XmlRoot fixes the root element's name and namespace; a reply with a different root makes
    /// XmlSerializer throw instead of binding.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlRoot("RetornoRecall", Namespace = "http://www.beltaro.com.br/")]
    public class TRetornoRecall
    {
        public TStatusRetorno? Status { get; set; }

        /// <summary>
        /// XmlElement on a list makes each RecallPendente a repeated direct child with no wrapping
        /// element, and RecallHistorico works the same way.
        /// </summary>
        [System.Xml.Serialization.XmlElement("RecallPendente")]
        public List<TRecall>? RecallPendente { get; set; }

        [System.Xml.Serialization.XmlElement("RecallHistorico")]
        public List<TRecall>? RecallHistorico { get; set; }
    }

    [Serializable()]
    public class TRecall
    {
        public string? CodRecallDPC { get; set; }
        public string? CodRecall { get; set; }
        public string? DesRecall { get; set; }
        public string? DtaEfetiva { get; set; }
        public string? DesDPCD { get; set; }
        public string? NroNewsletter { get; set; }
        public string? DesFalha { get; set; }
        public string? Realizado { get; set; }
        public string? DtaRecall { get; set; }
        public string? NumeroDN { get; set; }
        public string? Justificativa { get; set; }

        [System.Xml.Serialization.XmlElement("ItensRecall")]
        public List<TItemRecall>? ItensRecall { get; set; }
    }

    [Serializable()]
    public class TItemRecall
    {
        public string? TipoItem { get; set; }
        public string? CodItem { get; set; }
        public decimal QtdItem { get; set; }
        public string? CodAplicada { get; set; }
        public decimal QtdAplicada { get; set; }
        public string? ItemMO { get; set; }
        public decimal QtdItemMO { get; set; }
        public string? ItemMOCompl { get; set; }
    }

    [Serializable()]
    public class TStatusRetorno
    {
        public string? Codigo { get; set; }
        public string? Descricao { get; set; }

        /// <summary>
        /// Read from an attribute of the Status element rather than from a child element.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public string? versao { get; set; }
    }
}
