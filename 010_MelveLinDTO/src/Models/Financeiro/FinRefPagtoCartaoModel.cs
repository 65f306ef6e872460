/*
 * Describes card payment references. A base record is keyed by company, reseller, card type,
 * brand, acquirer, customer and installment range, with an optional bank, condition and fee. An
 * update model built from two base records keeps the new values beside the original ones. Two
 * nested classes carry a lookup request and its result.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class FinRefPagtoCartaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// TipoCartao is a char, so an unset value is '\0'. The nested request class carries card
        /// type as a string instead.
        /// </summary>
        public char TipoCartao { get; set; }
        public string TipoCartaoDescricao { get; set; }
        public string Bandeira { get; set; }
        public int BandeiraEscolhida { get; set; }
        public string BandeiraDescricao { get; set; }
        public int Adquirente { get; set; }
        public string AdquirenteDescricao { get; set; }
        public int Cliente { get; set; }
        public string ClienteDescricao { get; set; }
        public int QtdParcelasMin { get; set; }
        public int QtdParcelasMax { get; set; }
        public int? Banco { get; set; }
        public int? Condicao { get; set; }
        /// <summary>
        /// This is a float? rather than a decimal, so the fee is stored as a binary fraction and is
        /// null when unset.
        /// </summary>
        public float? TaxaAdministradora { get; set; }
    }

    /// <summary>
    /// Holds the edited values in the inherited properties and the previous values in the *Original
    /// properties. BandeiraEscolhida and the description fields have no Original counterpart.
    /// </summary>
    public class FinRefPagtoCartaoUpdateModel : FinRefPagtoCartaoModel
    {
        public int EmpresaOriginal { get; set; }
        public int RevendaOriginal { get; set; }
        public char TipoCartaoOriginal { get; set; }
        public string BandeiraOriginal { get; set; }
        public int AdquirenteOriginal { get; set; }
        public int ClienteOriginal { get; set; }
        public int QtdParcelasMinOriginal { get; set; }
        public int QtdParcelasMaxOriginal { get; set; }
        public int? BancoOriginal { get; set; }
        public int? CondicaoOriginal { get; set; }
        public float? TaxaAdministradoraOriginal { get; set; }

        /// <summary>
        /// This is the only constructor, so an instance can be built only from two existing
        /// records. Key and value fields are copied from registroBase and from registroOriginal.
        /// BandeiraEscolhida and the five description properties are not copied and stay 0 or null.
        /// A null argument throws NullReferenceException on its first property read.
        /// </summary>
        public FinRefPagtoCartaoUpdateModel(FinRefPagtoCartaoModel registroBase, FinRefPagtoCartaoModel registroOriginal)
        {
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            TipoCartao = registroBase.TipoCartao;
            Bandeira = registroBase.Bandeira;
            Adquirente = registroBase.Adquirente;
            Cliente = registroBase.Cliente;
            QtdParcelasMin = registroBase.QtdParcelasMin;
            QtdParcelasMax = registroBase.QtdParcelasMax;
            Banco = registroBase.Banco;
            Condicao = registroBase.Condicao;
            TaxaAdministradora = registroBase.TaxaAdministradora;
            EmpresaOriginal = registroOriginal.Empresa;
            RevendaOriginal = registroOriginal.Revenda;
            TipoCartaoOriginal = registroOriginal.TipoCartao;
            BandeiraOriginal = registroOriginal.Bandeira;
            AdquirenteOriginal = registroOriginal.Adquirente;
            ClienteOriginal = registroOriginal.Cliente;
            QtdParcelasMinOriginal = registroOriginal.QtdParcelasMin;
            QtdParcelasMaxOriginal = registroOriginal.QtdParcelasMax;
            BancoOriginal = registroOriginal.Banco;
            CondicaoOriginal = registroOriginal.Condicao;
            TaxaAdministradoraOriginal = registroOriginal.TaxaAdministradora;
        }

        /// <summary>
        /// Nested inside the update model, so outside code refers to it as
        /// FinRefPagtoCartaoUpdateModel.FinRefConnectModel. It takes one installment count rather
        /// than a min/max range.
        /// </summary>
        public class FinRefConnectModel
        {
            public int Empresa { get; set; }
            public int RevendaCorrente { get; set; }
            public string TipoCartao { get; set; }
            public string DescBandeira { get; set; }
            public int Bandeira { get; set; }
            public int QtdParcelas { get; set; }

        }

        /// <summary>
        /// Every field of the lookup result may be null, so readers must handle a missing bank,
        /// condition, fee, supplier or customer.
        /// </summary>
        public class FinRefConnectRetornoModel
        {
            public int? Banco { get; set; }
            public int? Condicao { get; set; }
            public float? TaxaAdministradora { get; set; }
            public string Fornecedor { get; set; }
            public int? Cliente { get; set; }
        }
    }
}
