/*
 * Models the proposal exchange with the CRM service: ProposalCModel is the flat proposal record,
 * ProposalPaymentTypesL holds the payment lines nested inside it, and RetornoApiSalesForce is the
 * reply. All three are property bags with no logic, so what a field carries when nothing fills it
 * depends only on its default. Text initialized with "" starts empty, numbers start at 0 and flags
 * at false, while uninitialized reference members and nullable members start at null. Dates are
 * kept as strings, so their format is whatever the filling code writes.
 */
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SaleForceZalvirioProposal_cModel
{
    /// <summary>
    /// Proposal payload sent to the CRM service. The __c suffixes are the field names sent to the
    /// service. Properties with ColumnBeltaro are matched to a CL_ source column. Properties
    /// without one get their value some other way or keep their default.
    /// </summary>
    public class ProposalCModel
    {
        /// <summary>
        /// Starts as an empty string, so a proposal with no CL_PROPOSTA value still holds "" rather
        /// than null.
        /// </summary>
        [ColumnBeltaro("CL_PROPOSTA")]
        public string ProposalNumber__c { get; set; } = "";

        [ColumnBeltaro("CL_SITUACAO")]
        public int Status__c { get; set; }

        /// <summary>
        /// Has no initializer, so unlike the empty-string defaults around it, this stays null until
        /// set; InvoiceDate__c and LeadDate__c below behave the same way.
        /// </summary>
        [ColumnBeltaro("CL_DTA_CRIACAO")]
        public string CreatedDate__c { get; set; }

        /// <summary>
        /// Has no column attribute and no default, so it stays null unless something assigns it.
        /// </summary>
        public string? ExpirationDate__c { get; set; }

        [ColumnBeltaro("CL_DTA_APR_GERENCIAL")]
        public string? ApprovalDate__c { get; set; }

        [ColumnBeltaro("CL_NUMERO_DN")]
        public string DealerSoldTo__c { get; set; } = "";
        


        [ColumnBeltaro("CL_DTA_NASCIMENTO")]
        public string? CustomerBirthDate__c { get; set; }

        

        [ColumnBeltaro("CL_VENDEDOR_CPF")]
        public string SellerCpf__c { get; set; } = "";

        /// <summary>
        /// Money and quantities are doubles, so sums can pick up binary rounding (0.1 + 0.2 gives
        /// 0.30000000000000004), and an unfilled amount is 0 rather than null.
        /// </summary>
        [ColumnBeltaro("CL_VALOR_FINAL")]
        public double FinalValue__c { get; set; }

        public string? LastModifiedDate__c { get; set; }

        

        /// <summary>
        /// The list stays null until assigned, so a proposal without payment data carries null
        /// rather than an empty list.
        /// </summary>
        public List<ProposalPaymentTypesL>? ProposalPaymentTypes__l { get; set; }

        /// <summary>
        /// No column attribute, so this stays false unless set.
        /// </summary>
        public bool DataUsageAutorization__c { get; set; } = false;

        /// <summary>
        /// The number of dependents is kept as a double, not as an integer type.
        /// </summary>
        [ColumnBeltaro("CL_QTD_DEPENDENTES")]
        public double CustomerNumberOfChildren__c { get; set; }

       

        [ColumnBeltaro("CL_DTA_DOCUMENTO")]
        public string InvoiceDate__c { get; set; }

        /// <summary>
        /// Quantity__c, Amount__c and ProductAmount__c have no column attribute, so each remains 0
        /// unless assigned.
        /// </summary>
        public double Quantity__c { get; set; }

        public double Amount__c { get; set; }

        public double ProductAmount__c { get; set; }

        [ColumnBeltaro("CL_PROD_QUANTIA_TRIB")]
        public double ProductAmountTbib__c { get; set; }

        [ColumnBeltaro("CL_CALC_BASE_ICMS")]
        public double CalcBasis__c { get; set; }

        [ColumnBeltaro("CL_VAL_ICMS")]
        public double ICMS__c { get; set; }

        [ColumnBeltaro("CL_VAL_BASE_ICMS")]
        public double BaseICMS__c { get; set; }

        [ColumnBeltaro("CL_VAL_ICMS_RETIDO")]
        public double SubsTrib__c { get; set; }

        [ColumnBeltaro("CL_VAL_VEICULO")]
        public double ProdValue__c { get; set; }

        [ColumnBeltaro("CL_VAL_FRETE")]
        public double Freight__c { get; set; }

        [ColumnBeltaro("CL_VAL_SEGURO")]
        public double InsuranceValue__c { get; set; }

        [ColumnBeltaro("CL_VAL_DESCONTO")]
        public double DescValue__c { get; set; }

        [ColumnBeltaro("CL_IMPOSTO_IMPORTACAO")]
        public double ImportTaxValue__c { get; set; }

        [ColumnBeltaro("CL_TOT_IPI")]
        public double IPIValue__c { get; set; }

        [ColumnBeltaro("CL_VAL_PIS")]
        public double PIS__c { get; set; }

        [ColumnBeltaro("CL_VAL_COFINS")]
        public double Cofins__c { get; set; }

        [ColumnBeltaro("CL_VAL_OUTROS_ICMS")]
        public double OtherValues__c { get; set; }

        [ColumnBeltaro("CL_TOT_NOTA_FISCAL")]
        public double InvoiceValue__c { get; set; }

        

        /// <summary>
        /// This field and InvoiceOtherValues__c have no column attribute and stay 0 unless
        /// assigned, while the accessories value between them is column-mapped.
        /// </summary>
        public double InvoiceVehicleValue__c { get; set; }
        [ColumnBeltaro("CL_NFE_ACESSORIOS_VAL")]
        public double InvoiceAcessoriesValue__c { get; set; }

        public double InvoiceOtherValues__c { get; set; }

        [ColumnBeltaro("CL_PRC_MIN_COMERCIALIZACAO")]
        public double SuggestedPrice__c { get; set; }

        [ColumnBeltaro("CL_DTA_ENTRADA_ESTOQUE")]
        public string? StockDate__c { get; set; }

        /// <summary>
        /// The test-drive flag defaults to false; its date is nullable and defaults to null, while
        /// the reason for no test drive further down defaults to "".
        /// </summary>
        [ColumnBeltaro("CL_TESTEDRIVE_FEITO")]
        public bool TestDriveDone__c { get; set; } = false;

        [ColumnBeltaro("CL_DTA_TESTEDRIVE")]
        public string? TestDriveDate__c { get; set; }

        [ColumnBeltaro("CL_DTA_CONTATO")]
        public string LeadDate__c { get; set; }

        

        [ColumnBeltaro("CL_DTA_CANCELAMENTO_NOTA")]
        public string? InvoiceCancellationDate__c { get; set; }

        [ColumnBeltaro("CL_VAL_CUSTO_CONTABIL")]
        public double VehicleCost__c { get; set; }

        /// <summary>
        /// DigitalSales__c and TestDriveAtHome__c carry no column attribute, so both are false
        /// unless set, whereas DeliveryAtHome__c below is column-mapped.
        /// </summary>
        public bool DigitalSales__c { get; set; }

        public bool TestDriveAtHome__c { get; set; }

        [ColumnBeltaro("CL_ENTREGA_CASA")]
        public bool DeliveryAtHome__c { get; set; }

        [ColumnBeltaro("CL_CPFCNPJ")]
        public string CustomerCpfCnpj__c { get; set; } = "";

        [ColumnBeltaro("CL_PESSOAFISJUR")]
        public string CustomerType__c { get; set; } = "";

        [ColumnBeltaro("CL_CLIENTE_NOME")]
        public string CustomerName__c { get; set; } = "";

        [ColumnBeltaro("CL_LOGRADOURO_ENTREGA")]
        public string CustomerStreet__c { get; set; } = "";

        [ColumnBeltaro("CL_NUMERO_ENTREGA")]
        public string CustomerNumber__c { get; set; } = "";

        [ColumnBeltaro("CL_COMPLEMENTO_ENTREGA")]
        public string CustomerComplement__c { get; set; } = "";

        [ColumnBeltaro("CL_BAIRRO_ENTREGA")]
        public string CustomerNeighborhood__c { get; set; } = "";

        [ColumnBeltaro("CL_MUNICIPIO_ENTREGA")]
        public string CustomerCity__c { get; set; } = "";

        [ColumnBeltaro("CL_CEP_ENTREGA")]
        public string CustomerPostalCode__c { get; set; } = "";

        [ColumnBeltaro("CL_UF_ENTREGA")]
        public string CustomerUF__c { get; set; } = "";

        [ColumnBeltaro("CL_NOME_PAIS")]
        public string CustomerCountry__c { get; set; } = "";

        [ColumnBeltaro("CL_E_MAIL_CASA")]
        public string CustomerEmail__c { get; set; } = "";

        [ColumnBeltaro("CL_NACIONALIDADE")]
        public string CustomerResidenceCountry__c { get; set; } = "";

        [ColumnBeltaro("CL_ESTADO_CIVIL")]
        public string CustomerMaritalStatus__c { get; set; } = "";

        [ColumnBeltaro("CL_SEXO")]
        public string CustomerGender__c { get; set; } = "";

        [ColumnBeltaro("CL_INSCRICAO_ESTADUAL_RG")]
        public string CustomerStateInscription__c { get; set; } = "";

        /// <summary>
        /// These two phones are declared nullable yet start as empty strings, so they become null
        /// only if something assigns null.
        /// </summary>
        [ColumnBeltaro("CL_TELEFONE")]
        public string? CustomerResidencialPhone__c { get; set; } = "";

        [ColumnBeltaro("CL_TELEFONE_1")]
        public string? CustomerCommercialPhone__c { get; set; } = "";


        [ColumnBeltaro("CL_CELULAR")]
        public string CustomerMobilePhone__c { get; set; } = "";

        [ColumnBeltaro("CL_VENDEDOR_NOME")]
        public string SellerName__c { get; set; } = "";

        [ColumnBeltaro("CL_VENDEDOR_EMAIL")]
        public string SellerEmail__c { get; set; } = "";

        [ColumnBeltaro("CL_EMIT_CNPJ")]
        public string EmitCNPJ__c { get; set; } = "";

        [ColumnBeltaro("CL_EMIT_NAME")]
        public string EmitName__c { get; set; } = "";

        /// <summary>
        /// This field and the other unattributed text fields below keep their "" default unless
        /// assigned.
        /// </summary>
        public string DMS__c { get; set; } = "";

        [ColumnBeltaro("CL_FORMACAO_ACADEMICA")]
        public string CustomerEducationDegree__c { get; set; } = "";

        public string PreferredContact__c { get; set; } = "";

        [ColumnBeltaro("CL_CHASSI")]
        public string VIN__c { get; set; } = "";

        [ColumnBeltaro("CL_FAX")]
        public string CustomerFax__c { get; set; } = "";

        [ColumnBeltaro("CL_PASSATEMPO")]
        public string CustomerHobby__c { get; set; } = "";

        [ColumnBeltaro("CL_NFE_NUMERO")]
        public string InvoiceNumber__c { get; set; } = "";

        [ColumnBeltaro("CL_NFE_SERIE")]
        public string InvoiceSerie__c { get; set; } = "";

        [ColumnBeltaro("CL_NFE_CHAVE_ACESSO")]
        public string InvoiceKey__c { get; set; } = "";

        public string InvoiceKeyRefund__c { get; set; } = "";

        [ColumnBeltaro("CL_NFE_STATUS")]
        public string InvoiceStatus__c { get; set; } = "";

        public string AcessoriesDescription__c { get; set; } = "";

        [ColumnBeltaro("CL_OBSERVACAO")]
        public string Description__c { get; set; } = "";

        [ColumnBeltaro("CL_VEICULO_MARCA")]
        public string Product__c { get; set; } = "";

        [ColumnBeltaro("CL_POSICAO_FISCAL")]
        public string Ncm__c { get; set; } = "";

        public string Un__c { get; set; } = "";

        [ColumnBeltaro("CL_VEICULO_COR")]
        public string Color__c { get; set; } = "";

        [ColumnBeltaro("CL_MOTOR")]
        public string Motor__c { get; set; } = "";

        [ColumnBeltaro("CL_PONTENCIA_MOTOR")]
        public string MotorPower__c { get; set; } = "";

        [ColumnBeltaro("CL_CILINDRADA")]
        public string Cillin__c { get; set; } = "";

        [ColumnBeltaro("CL_VEICULO_SERIE")]
        public string Serie__c { get; set; } = "";

        /// <summary>
        /// Years are stored as text here, whereas VeiRelatorioReciboPropostaVeiculoModel stores
        /// them as range-checked ints.
        /// </summary>
        [ColumnBeltaro("CL_ANO_FABRICACAO")]
        public string ModelYear__c { get; set; } = "";

        [ColumnBeltaro("CL_ANO_MODELO")]
        public string ManufactureYear__c { get; set; } = "";

        [ColumnBeltaro("CL_RENAVAM")]
        public string ModelCode__c { get; set; } = "";

        [ColumnBeltaro("CL_EMIT_INSC_ESTADUAL")]
        public string EmitStateInscription__c { get; set; } = "";

        public string TestDriveLicensePlate__c { get; set; } = "";

        [ColumnBeltaro("CL_TESTEDRIVE_RASAO")]
        public string ReasonForNoTestDrive__c { get; set; } = "";

        [ColumnBeltaro("CL_PROTOCOLO")]
        public string LeadId__c { get; set; } = "";

        [ColumnBeltaro("CL_DES_SUBTIPO")]
        public string LeadSource__c { get; set; } = "";

        /// <summary>
        /// CancellationReason__c and SoldVehicleBrand__c have no column attribute and remain ""
        /// unless assigned.
        /// </summary>
        public string CancellationReason__c { get; set; } = "";

        [ColumnBeltaro("CL_TIPO_VEICULO")]
        public string VehicleType__c { get; set; } = "";

        public string SoldVehicleBrand__c { get; set; } = "";

    }

    /// <summary>
    /// One payment line of a proposal, carried in ProposalPaymentTypes__l and filled through the
    /// same column-attribute scheme as its parent.
    /// </summary>
    public class ProposalPaymentTypesL
    {
        [ColumnBeltaro("CL_TIPO_PAGTO")]
        public string PaymentType__c { get; set; } = "";

        [ColumnBeltaro("CL_VAL_PAGAMENTO")]
        public double PaymentTypeValue__c { get; set; }

        [ColumnBeltaro("CL_VAL_ENTRADA")]
        public double InputValue__c { get; set; }

        [ColumnBeltaro("CL_VEI_USADO_VAL")]
        public double UsedVehicleValue__c { get; set; }

        [ColumnBeltaro("CL_VEI_USADO")]
        public string UsedVehicle__c { get; set; } = "";

        [ColumnBeltaro("CL_VEI_USADO_PLACA")]
        public string UsedVehicleLicensePlate__c { get; set; } = "";

        /// <summary>
        /// This field and Canceled__c have no column attribute, so they keep their defaults of ""
        /// and false.
        /// </summary>
        public string TradeInVehicleBrand__c { get; set; } = "";

        [ColumnBeltaro("CL_FINANCEIRA")]
        public string FinancingAgent__c { get; set; } = "";

        [ColumnBeltaro("CL_FINANCEIRA_CNPJ")]
        public string FinancingAgentCNPJ__c { get; set; } = "";

        public bool Canceled__c { get; set; } = false;

        /// <summary>
        /// The installment count is nullable, so an absent count stays null instead of 0, while
        /// InstallmentsValue__c below is a plain double that defaults to 0.
        /// </summary>
        [ColumnBeltaro("CL_QTD_PARCELAS")]
        public long? InstallmentsQuantity__c { get; set; }

        [ColumnBeltaro("CL_VAL_PARCELAS")]
        public double InstallmentsValue__c { get; set; }
    }

    /// <summary>
    /// Shape of the service's reply. Errors holds untyped objects whose structure this type does
    /// not fix, and because it has no initializer it stays null unless filled; Id defaults to "".
    /// </summary>
    public class RetornoApiSalesForce
    {
        public bool Success { get; set; }

        public List<object> Errors { get; set; }

        public bool Created { get; set; }

        public string Id { get; set; } = "";
    }

}
