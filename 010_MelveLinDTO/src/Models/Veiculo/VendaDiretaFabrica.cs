/*
 * Declares plain property classes, with no behavior, that carry a direct-sale record.
 * VendaDiretaFabricaResponse nests six sections (credit notice, vehicle, description, other
 * information, direct-sale control and header) plus a list of optional items. RealizarEmissaoModel
 * extends that shape with Contato and Usuario. ReturnVendaDiretaFabrica holds most of the same
 * fields in one flat object, and GetHeaderVendaDiretasFabrica maps four properties to named
 * columns. The proposal, vehicle and sale-value models at the end rely on data-annotation
 * attributes to limit length and single-letter codes when they are validated.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Credit-notice section. Most values are nullable, but TipoVenda and TotalNf are not: an unset
    /// TipoVenda reads '\0' and TotalNf reads 0. The commission amounts are decimal, while the
    /// percentage PorComissaoConcessionaria is a double.
    /// </summary>
    public class NotificacaoCreditoVdf
    {
        public int? NotificacaoCredit { get; set; }
        public decimal? ComissaoVendedor { get; set; }
        public decimal? ComissaoConcessionaria { get; set; }
        public double? PorComissaoConcessionaria { get; set; }
        public string SituacaoVeiculo { get; set; }
        public int? Cfo { get; set; }
        public string Transacao { get; set; }
        public char TipoVenda { get; set; }
        public int? Fornecedor { get; set; }
        public string SerieNf { get; set; }
        public int? NotaFiscal { get; set; }
        public decimal TotalNf { get; set; }
        public int? PedidoFab { get; set; }
        public DateTime? DtaDocumento { get; set; }
        public DateTime? DtaNotificacaoCredito { get; set; }
        public DateTime? DtaLicenciamento { get; set; }
        public DateTime? DtaSeguro { get; set; }
        public int? PrazoFinanciamento { get; set; }
        public int? PeriodoTroca { get; set; }
        public string ModeloNFVendaDireta { get; set; }
        public string ChaveNFVendaDireta { get; set; }
    }

    /// <summary>
    /// Vehicle section. Departamento, CategoriaVeiculo and AliquotaIpi are non-nullable and read 0
    /// when unset, whereas the year, mileage, door and Tributa* fields stay null. NovoUsado and
    /// TipoVeiculo are single-character codes that may be null.
    /// </summary>
    public class VeiculoVdf
    {
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public string Edicao { get; set; }
        public string Cor { get; set; }
        public int? AnoModelo { get; set; }
        public int? AnoFabrica { get; set; }
        public int Departamento { get; set; }
        public string FormulaCusteio { get; set; }
        public string TipoComercializacao { get; set; }
        public int CategoriaVeiculo { get; set; }
        public DateTime? DtaEntrada { get; set; }
        public DateTime? DtaVenda { get; set; }
        public int? KmMedia { get; set; }
        public int? Portas { get; set; }
        public double AliquotaIpi { get; set; }
        public string Combustivel { get; set; }
        public int? TributaVeiculo { get; set; }
        public int? TributaOpcionais { get; set; }
        public int? TributaFrete { get; set; }
        public int? TributaSeguro { get; set; }
        public char? NovoUsado { get; set; }
        public char? TipoVeiculo { get; set; }
    }

    public class DescricaoVdf
    {

        public string Descricao { get; set; }
        public string Formula { get; set; }

    }

    public class OutrasInformacoesVdf
    {

        public char? CheckAvalias { get; set; }
        public string OIAvalias { get; set; }

    }

    /// <summary>
    /// Direct-sale control section. PrcPubVD and the value and percentage fields such as
    /// VlrDescontoVD and PerComissaoVD are int?, so they hold whole numbers only. A 12.5 percentage
    /// cannot be stored here, unlike the decimal amounts in NotificacaoCreditoVdf.
    /// </summary>
    public class ControleVendaDiretaVdf
    {
        public int? PrcPubVD { get; set; }
        public string NroProcessoVD { get; set; }
        public int? NroNotaVD { get; set; }
        public int? VlrDescontoVD { get; set; }
        public int? PerDescontoVD { get; set; }
        public int? SegmentoVD { get; set; }
        public int? VlrCortesiaVD { get; set; }
        public int? VlrComissaoVD { get; set; }
        public int? PerComissaoVD { get; set; }
        public DateTime? DtaBaixaVD { get; set; }
        public DateTime? DtaChegadaFabVD { get; set; }
        public DateTime? DtaEntregaVD { get; set; }
        public DateTime? DtaCreditoVD { get; set; }
        public string Observacao1VD { get; set; }
        public string Observacao2VD { get; set; }
    }

    /// <summary>
    /// Header section, keyed by the non-nullable Empresa, Revenda and Proposta. Here Telefone and
    /// Celular are single strings and Ramal is an int?. GetHeaderVendaDiretasFabrica instead keeps
    /// area code and number apart and stores Ramal as text, so moving data between the two needs a
    /// conversion.
    /// </summary>
    public class headerVdf
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int? CodVendedor { get; set; }
        public string NomeVendedor { get; set; }
        public int DepartamentoContato { get; set; }
        public DateTime? DtaEmissao { get; set; }
        public int? CodCliente { get; set; }
        public string NomeCliente { get; set; }
        public string Telefone { get; set; }
        public int? Ramal { get; set; }
        public string Celular { get; set; }
        public int Contato { get; set; }
    }

    /// <summary>
    /// Aggregates one record from the six sections plus its optional items. Every section and the
    /// Opcionais list are null on a new instance, so a reader must check each one before
    /// dereferencing it.
    /// </summary>
    public class VendaDiretaFabricaResponse
    {
        public NotificacaoCreditoVdf NotificacaoCredito { get; set; }
        public VeiculoVdf Veiculo { get; set; }
        public DescricaoVdf Descricao { get; set; }
        public OutrasInformacoesVdf OutrasInformacoes { get; set; }
        public ControleVendaDiretaVdf ControleVendaDireta { get; set; }
        public headerVdf header { get; set; }
        public List<OpcionaisVendaDiretaModel> Opcionais { get; set; }
    }

    /// <summary>
    /// Header row shape. Empresa, Revenda, Proposta and DtaEmissao carry [Column] names for mappers
    /// that honor that attribute. The other properties have no attribute and fall back to the
    /// mapper's default naming.
    /// </summary>
    public class GetHeaderVendaDiretasFabrica
    {

        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("PROPOSTA")]
        public int Proposta { get; set; }
        public string DDDCelular { get; set; }
        public string Celular { get; set; }
        public string DDDTelefone { get; set; }
        public string Telefone { get; set; }
        public int CodCliente { get; set; }
        public string NomeCliente { get; set; }
        public int DepartamentoContato { get; set; }
        public int CodVendedor { get; set; }
        public string NomeVendedor { get; set; }
        public string Ramal { get; set; }
        /// <summary>
        /// [Required] checks for null, and a DateTime can never be null. An unset value of
        /// DateTime.MinValue therefore still passes that check.
        /// </summary>
        [Column("DTA_EMISSAO")]
        [Required]
        public DateTime DtaEmissao { get; set; }
    }

    /// <summary>
    /// One row of a listing: the record keys plus display fields. TipoVenda is a string here, while
    /// the request takes it as int? and the credit notice holds it as char.
    /// </summary>
    public class GetDynamicTableVendaDiretasFabricaModel
    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public string NomeCliente { get; set; }
        public string Modelo { get; set; }
        public string Cor { get; set; }
        public int? AnoModelo { get; set; }
        public int? AnoFabrica { get; set; }
        public char? CheckAvalias { get; set; }
        public string Combustivel { get; set; }
        public string NomeVendedor { get; set; }
        public string TipoVenda { get; set; }
    }
    /// <summary>
    /// Search input. Empresa and Revenda are non-nullable and read 0 when absent. Proposta and
    /// TipoVenda are int? and the text fields are strings, so each of these can be left null.
    /// </summary>
    public class RequestVendaDiretasFabrica
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Proposta { get; set; }
        public string DesModelo { get; set; }
        public string DesCor { get; set; }
        public string NomeCliente { get; set; }
        public int? TipoVenda { get; set; }
    }

    /// <summary>
    /// Two flags, both false on a new instance.
    /// </summary>
    public class InputsVisiveisModel
    {
        public bool Funcao681 { get; set; }
        public bool Funcao686 { get; set; }
    }

    /// <summary>
    /// Selecionados carries the chosen entries for the given Empresa and Revenda as one string.
    /// </summary>
    public class SelRegistroVendedor
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }

    /// <summary>
    /// One optional item. ValOpcional is a double, so any arithmetic with the decimal amounts
    /// elsewhere in this file needs an explicit cast.
    /// </summary>
    public class OpcionaisVendaDiretaModel
    {
        public string OpcionalPub { get; set; }
        public double ValOpcional { get; set; }
        public string Modelo { get; set; }
        public string DesOpcional { get; set; }
        public int Opcional { get; set; }
    }

    /// <summary>
    /// Extends the full response shape with Contato and Usuario, so one object carries every
    /// section plus these two ints. Both ints read 0 when not sent.
    /// </summary>
    public class RealizarEmissaoModel : VendaDiretaFabricaResponse
    {
        public int Contato { get; set; }
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Flat form of the same record. It repeats most fields of the header and of the credit-notice,
    /// vehicle, description, other-information and direct-sale-control sections, but it has no
    /// DtaLicenciamento, DtaSeguro, PrazoFinanciamento, PeriodoTroca or optional items. SerieNF,
    /// AliquotaIPI and TotalNF differ from the section names only in case, which matters to any
    /// case-sensitive name matching.
    /// </summary>
    public class ReturnVendaDiretaFabrica
    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Contato { get; set; }
        public string Telefone { get; set; }
        public string Celular { get; set; }
        public int? CodCliente { get; set; }
        public string NomeCliente { get; set; }
        public int DepartamentoContato { get; set; }
        public string Veiculo { get; set; }
        public int? CodVendedor { get; set; }
        public int? Ramal { get; set; }
        public string NomeVendedor { get; set; }
        public DateTime? DtaEmissao { get; set; }
        public string Chassi { get; set; }
        public int? NotificacaoCredit { get; set; }
        public DateTime? DtaNotificacaoCredito { get; set; }
        public decimal? ComissaoConcessionaria { get; set; }
        public double? PorComissaoConcessionaria { get; set; }
        public decimal? ComissaoVendedor { get; set; }
        public string SituacaoVeiculo { get; set; }
        public int? Fornecedor { get; set; }
        public string Transacao { get; set; }
        public string SerieNF { get; set; }
        public int? Cfo { get; set; }
        public int? NotaFiscal { get; set; }
        public DateTime? DtaDocumento { get; set; }
        public int? PedidoFab { get; set; }
        public int Departamento { get; set; }
        public string TipoComercializacao { get; set; }
        public int CategoriaVeiculo { get; set; }
        public string FormulaCusteio { get; set; }
        public DateTime? DtaEntrada { get; set; }
        public DateTime? DtaVenda { get; set; }
        public int? Portas { get; set; }
        public int? KmMedia { get; set; }
        public char? TipoVeiculo { get; set; }
        public string Cor { get; set; }
        public int? AnoModelo { get; set; }
        /// <summary>
        /// NovoUsado is a non-nullable char here, while VeiculoVdf declares it char?. A null from
        /// that section must be turned into a value before it can be stored.
        /// </summary>
        public char NovoUsado { get; set; }
        public int? AnoFabrica { get; set; }
        public string Combustivel { get; set; }
        public char TipoVenda { get; set; }
        public int? PrcPubVD { get; set; }
        public int? VlrDescontoVD { get; set; }
        public int? PerDescontoVD { get; set; }
        public int? VlrComissaoVD { get; set; }
        public int? PerComissaoVD { get; set; }
        public int? VlrCortesiaVD { get; set; }
        public string NroProcessoVD { get; set; }
        public int? SegmentoVD { get; set; }
        public string Observacao1VD { get; set; }
        public string Observacao2VD { get; set; }
        public int? NroNotaVD { get; set; }
        public DateTime? DtaBaixaVD { get; set; }
        public DateTime? DtaChegadaFabVD { get; set; }
        public DateTime? DtaEntregaVD { get; set; }
        public DateTime? DtaCreditoVD { get; set; }
        public string Edicao { get; set; }
        public string Modelo { get; set; }
        public int? TributaVeiculo { get; set; }
        public int? TributaOpcionais { get; set; }
        public int? TributaFrete { get; set; }
        public int? TributaSeguro { get; set; }
        public string Formula { get; set; }
        public double AliquotaIPI { get; set; }
        public string Descricao { get; set; }
        public char? CheckAvalias { get; set; }
        public string OIAvalias { get; set; }
        public decimal TotalNF { get; set; }
        public string ModeloNFVendaDireta { get; set; }
        public string ChaveNFVendaDireta { get; set; }
    }

    /// <summary>
    /// Sale-proposal data. Cliente and the phone fields are strings, so leading zeros are kept, and
    /// TotalNota is a double.
    /// </summary>
    public class PropostaVendaVeiculosModel
    {
        /// <summary> 
        /// Propriedades do objeto 
        /// </summary>  
        public int? Proposta { get; set; }
        public int? NomeVendedor { get; set; }
        public int? Departamento { get; set; }
        public int? Vendedor { get; set; }
        public string Aprovacao { get; set; }
        public DateTime? DtaEmissao { get; set; }
        public string Cliente { get; set; }
        public string Nome { get; set; }
        public string DddTelefone { get; set; }
        public string Telefone { get; set; }
        public string DddTelefoneComercial { get; set; }
        public string TelefoneComercial { get; set; }
        public string SegundoTelefoneComercial { get; set; }
        /// <summary>
        /// RegularExpressionAttribute requires the whole string form of the value to match. Only
        /// 'S' or 'N' pass, so lowercase 's' fails, and a null value is not checked and passes. The
        /// {0} in the message is replaced by the property's display name.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ConsumidorFinal { get; set; }
        public string ClienteEmissaoNFiscal { get; set; }
        public string NomeClienteEmissaoNFiscal { get; set; }
        /// <summary>
        /// Same whole-value rule with the set [12349]. '1', '2', '3', '4' or '9' passes, null
        /// passes, and any other digit such as '5' fails.
        /// </summary>
        [RegularExpression("[12349]", ErrorMessage = "O campo {0} aceita: 1-> Operação presencial; 2-> Operação não presencial, pela Internet; 3-> peração não presencial, Teleatendimento; 4-> NFC-e em operação com entrega em domicílio ou 9-> Operação não presencial, outros. ")]
        public char? IndicadorPresenca { get; set; }
        public double TotalNota { get; set; }
    }

    /// <summary>
    /// Vehicle data for a sale. AnoFabricacao and AnoModelo are DateTime here, unlike the int?
    /// years in VeiculoVdf, so a year must become a date to fill them. The tax fields are strings.
    /// </summary>
    public class VeiculoVendaVeiculosModel
    {
        /// <summary> 
        /// Propriedades do objeto 
        /// </summary>
        [MaxLength(20)]
        public string Veiculo { get; set; }
        public string Modelo { get; set; }
        public string Cor { get; set; }
        public DateTime AnoFabricacao { get; set; }
        public DateTime AnoModelo { get; set; }
        public string Combustivel { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Catalogo { get; set; }
        public char NovoUsado { get; set; }
        public string Categoria { get; set; }
        public string OrdemCompra { get; set; }
        public string ItemOrdemCompra { get; set; }
        public string TributacaoVeiculo { get; set; }
        public string TributacaoOpcionais { get; set; }
        public string TributacaoFrete { get; set; }
        public string TributacaoSeguro { get; set; }
    }

    /// <summary>
    /// A nullable Negociacao number plus the sale-value and financing objects, both of which are
    /// null until assigned.
    /// </summary>
    public class DadosNegociacaoVendaVeiculosModel
    {
        /// <summary> 
        /// Propriedades do objeto 
        /// </summary>  
        public int? Negociacao { get; set; }
        public ValorVendaDadosNegociacaoModel ValorVendaDadosNegociacao { get; set; }
        public FinanciamentoDadosNegociacaoModel FinanciamentoDadosNegociacao { get; set; }
    }

    /// <summary>
    /// Sale amounts, each a decimal?, so an omitted amount is null rather than 0. Nothing here
    /// derives SubTotal or Total from the other values, so whoever fills the object must set them.
    /// </summary>
    public class ValorVendaDadosNegociacaoModel
    {
        /// <summary> 
        /// Propriedades do objeto 
        /// </summary>  
        public decimal? Basico { get; set; }
        public decimal? Opcionais { get; set; }
        public decimal? Frete { get; set; }
        public decimal? Seguro { get; set; }
        public decimal? Encargos { get; set; }
        public decimal? FcpSt { get; set; }
        public decimal? SubTotal { get; set; }
        /// <summary>
        /// The three S/N flags in this class follow the same whole-value rule: 'S', 'N' or null.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ImprimirBaseValorICMSSNFSaida { get; set; }
        public decimal? BaseCalculo { get; set; }
        public decimal? ValorIcms { get; set; }
        public decimal? Acessorios { get; set; }
        public decimal? Desconto { get; set; }
        public decimal? Bonus { get; set; }
        public decimal? IcmsDesonerado { get; set; }
        public decimal? ImpostoRenda { get; set; }
        public decimal? PisSt { get; set; }
        public decimal? CofinsSt { get; set; }
        public decimal? Csll { get; set; }
        public decimal? Ipi { get; set; }
        public decimal? Total { get; set; }
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? CosiderarIcmsStNfEntradaVeiculo { get; set; }
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? AgruparDuplicatasImpressaoNf { get; set; }
    }


}
