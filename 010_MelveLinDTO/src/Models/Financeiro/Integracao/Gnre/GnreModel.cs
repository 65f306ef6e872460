/*
 * Defines the settings for GNRE web-service calls and the object tree that XmlSerializer writes to
 * and reads from GNRE XML. GnreRequest holds the version, environment, endpoint, action, client
 * certificate and Chave, and GnreConfigUfRequest adds the UF and an optional receita to query.
 * GuiasGnre wraps one DadosGnre, and its emitter, items, references, recipient and extra fields
 * nest under the element names set by XmlElement. On the response side,
 * gnreRespostaMsgGnreConfigUf carries a TConfigUf whose elements sit in a second XML namespace.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Gnre
{
    public class GnreRequest
    {
        public string Versao { get; set; }
        public int Ambiente { get; set; }
        public string ServiceUrl { get; set; }
        public string ServiceAction { get; set; }
        public X509Certificate2 Certificado { get; set; }
        public string Chave { get; set; }
    }
    /// <summary>
    /// Inherits every connection setting from GnreRequest; UF is the only field marked Required,
    /// and a null Receita means no receita is given.
    /// </summary>
    public class GnreConfigUfRequest : GnreRequest
    {
        [Required]
        public string UF { get; set; }
        public int? Receita { get; set; }
    }

    /// <summary>
    /// With no XmlRoot here, XmlSerializer names the root element after the class, GuiasGnre, and
    /// writes Dados under the element name TDadosGNRE.
    /// </summary>
    public class GuiasGnre
    {
        [XmlElement("TDadosGNRE")]
        public DadosGnre Dados { get; set; }
    }

    /// <summary>
    /// AnonymousType gives the type no schema name of its own, so its element takes the name of the
    /// property that holds it, here TDadosGNRE.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DadosGnre
    {
        private string versaoField;

        /// <summary>
        /// Written as a versao attribute on the element itself rather than as a child element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "versao")]
        public string Versao
        {
            get
            {
                return this.versaoField;
            }
            set
            {
                this.versaoField = value;
            }
        }

        [XmlElement(ElementName ="ufFavorecida")]
        public string UFFavorecida { get; set; }

        /// <summary>
        /// Value-type properties here have no Specified or ShouldSerialize companion, so an unset
        /// TipoGnre is still written as 0.
        /// </summary>
        [XmlElement(ElementName = "tipoGnre")]
        public int TipoGnre { get; set; }

        [XmlElement(ElementName = "contribuinteEmitente")]
        public ContribuinteEmitente ContribuinteEmitente { get; set; }

        [XmlElement(ElementName = "itensGNRE")]
        public ItensGnre ItensGNRE { get; set; }

        /// <summary>
        /// Kept as a string so that the amount reaches the XML exactly as assigned; a null value
        /// leaves the element out, as with every null reference property in this tree.
        /// </summary>
        [XmlElement(ElementName = "valorGNRE")]
        public string ValorGNRE { get; set; }

        [XmlElement(ElementName = "dataPagamento")]
        public string DataPagamento { get; set; }
    }

    public class ItensGnre
    {
        /// <summary>
        /// XmlElement on the list writes each ItemGnre as a repeated item element directly inside
        /// itensGNRE with no extra wrapper; a null or empty list writes no items.
        /// </summary>
        [XmlElement(ElementName = "item")]
        public List<ItemGnre> Itens { get; set; }
    }
    public class ContribuinteEmitente
        {
        [XmlElement(ElementName = "identificacao")]
        public IdentificacaoContribuinteEmitente Identificacao { get; set; }
        [XmlElement(ElementName = "razaoSocial")]
        public string RazaoSocial { get; set; }
        [XmlElement(ElementName = "endereco")]
        public string Endereco { get; set; }
        [XmlElement(ElementName = "municipio")]
        public string Municipio { get; set; }
        [XmlElement(ElementName = "uf")]
        public string UF { get; set; }
        [XmlElement(ElementName = "cep")]
        public string CEP { get; set; }
    }

    /// <summary>
    /// Without attributes the elements are named CPF and CNPJ after the properties, and setting
    /// only one leaves the other out because null strings are omitted.
    /// </summary>
    public class IdentificacaoContribuinteEmitente
    {
        public string CPF { get; set; }
        public string CNPJ { get; set; }
    }
    /// <summary>
    /// Receita, being an int, always appears in the item, while the string and object members
    /// appear only when non-null.
    /// </summary>
    public class ItemGnre
    {
        [XmlElement(ElementName = "receita")]
        public int Receita { get; set; }
        [XmlElement(ElementName = "detalhamentoReceita")]
        public string DetalhamentoReceita { get; set; }
        [XmlElement(ElementName = "documentoOrigem")]
        public DocumentoOrigem DocumentoOrigem { get; set; }
        [XmlElement(ElementName = "produto")]
        public string Produto { get; set; }
        [XmlElement(ElementName = "referencia")]
        public Referencia Referencia { get; set; }
        [XmlElement(ElementName = "dataVencimento")]
        public string DataVencimento { get; set; }
        [XmlElement(ElementName = "valor")]
        public Valor Valor { get; set; }
        [XmlElement(ElementName = "contribuinteDestinatario")]
        public ContribuinteDestinatario ContribuinteDestinatario { get; set; }
        [XmlElement(ElementName = "camposExtras")]
        public CamposExtras CamposExtras { get; set; }       
    }
    /// <summary>
    /// Periodo and Parcela are always written, even as 0, while Mes and Ano are omitted when null.
    /// </summary>
    public class Referencia
    {
        [XmlElement(ElementName = "periodo")]
        public int Periodo { get; set; }
        [XmlElement(ElementName = "mes")]
        public string Mes { get; set; }
        [XmlElement(ElementName = "ano")]
        public string Ano { get; set; }
        [XmlElement(ElementName = "parcela")]
        public int Parcela { get; set; }

    }

    public class ContribuinteDestinatario
    {
        [XmlElement(ElementName = "identificacao")]
        public IdentificacaoContribuinteDestinatario Identificacao { get; set; }
        [XmlElement(ElementName = "razaoSocial")]
        public string RazaoSocial { get; set; }
        [XmlElement(ElementName = "municipio")]
        public string Municipio { get; set; }
    }

    /// <summary>
    /// Uses the same CPF and CNPJ element naming as IdentificacaoContribuinteEmitente; it is a
    /// separate type so that each side of the guide keeps its own class.
    /// </summary>
    public class IdentificacaoContribuinteDestinatario
    {
        public string CPF { get; set; }
        public string CNPJ { get; set; }
    }

    /// <summary>
    /// Each CampoExtra becomes a repeated campoExtra element directly under camposExtras.
    /// </summary>
    public class CamposExtras
    {
        [XmlElement(ElementName = "campoExtra")]
        public List<CampoExtra> CampoExtra { get; set; }
    }

    public class CampoExtra
    {
        [XmlElement(ElementName = "codigo")]
        public string Codigo { get; set; }

        [XmlElement(ElementName = "valor")]
        public string Valor { get; set; }
    }

    /// <summary>
    /// XmlRoot sets the namespace of the response root element, while the TConfigUf child is
    /// matched in a different namespace set on its property.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.gnre.pe.gov.br/webservice/GnreConfigUF", TypeName = "gnreRespostaMsg")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.gnre.pe.gov.br/webservice/GnreConfigUF", IsNullable = false)]
    public class gnreRespostaMsgGnreConfigUf
    {

        private TConfigUf tConfigUfField;

        /// <summary>
        /// On reading, a TConfigUf element in any other namespace is not matched, and the property
        /// stays null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.gnre.pe.gov.br")]
        public TConfigUf TConfigUf
        {
            get
            {
                return this.tConfigUfField;
            }
            set
            {
                this.tConfigUfField = value;
            }
        }
    }

    /// <summary>
    /// The properties carry no XmlElement names, so elements must be named exactly like the
    /// lowercase properties, such as ambiente, uf and receitas.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.gnre.pe.gov.br")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.gnre.pe.gov.br", IsNullable = false)]
    public class TConfigUf
    {

        /// <summary>
        /// Because this is a byte, a received ambiente must parse as 0–255; a larger or non-numeric
        /// value makes deserialization throw.
        /// </summary>
        private byte ambienteField;

        private string ufField;

        private TConfigUfSituacaoConsulta situacaoConsultaField;

        private TConfigUfExigeUfFavorecida exigeUfFavorecidaField;

        private TConfigUfExigeReceita exigeReceitaField;

        private TConfigUfReceita[] receitasField;

        private TConfigUfVersoesXml versoesXmlField;

        private TConfigUfQtdMaximas qtdMaximasField;

        public byte ambiente
        {
            get
            {
                return this.ambienteField;
            }
            set
            {
                this.ambienteField = value;
            }
        }

        public string uf
        {
            get
            {
                return this.ufField;
            }
            set
            {
                this.ufField = value;
            }
        }

        public TConfigUfSituacaoConsulta situacaoConsulta
        {
            get
            {
                return this.situacaoConsultaField;
            }
            set
            {
                this.situacaoConsultaField = value;
            }
        }

        public TConfigUfExigeUfFavorecida exigeUfFavorecida
        {
            get
            {
                return this.exigeUfFavorecidaField;
            }
            set
            {
                this.exigeUfFavorecidaField = value;
            }
        }

        public TConfigUfExigeReceita exigeReceita
        {
            get
            {
                return this.exigeReceitaField;
            }
            set
            {
                this.exigeReceitaField = value;
            }
        }

        /// <summary>
        /// Read as a receitas wrapper holding repeated receita elements; when the wrapper is absent
        /// the array stays null, and IsNullable = false means null entries are never written with
        /// xsi:nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("receita", IsNullable = false)]
        public TConfigUfReceita[] receitas
        {
            get
            {
                return this.receitasField;
            }
            set
            {
                this.receitasField = value;
            }
        }

        public TConfigUfVersoesXml versoesXml
        {
            get
            {
                return this.versoesXmlField;
            }
            set
            {
                this.versoesXmlField = value;
            }
        }

        public TConfigUfQtdMaximas qtdMaximas
        {
            get
            {
                return this.qtdMaximasField;
            }
            set
            {
                this.qtdMaximasField = value;
            }
        }
    }
}
