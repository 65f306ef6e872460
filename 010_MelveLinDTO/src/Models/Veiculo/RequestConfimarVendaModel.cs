/*
 * Defines the request that confirms a vehicle sale as a tree of nested models. The root adds a
 * user, transaction type, proposal, invoice address, additional data, COAF, negotiation, vehicle
 * and sale-report sections to the inherited Empresa, Revenda, Proposta and Negociacao keys. The
 * additional data fans out into fourteen sections, among them referenced process, note remarks,
 * transport, foreign trade, CRM, sale notices, warranty, wrongly cancelled note and asset control.
 * Validation attributes sit on leaf fields, bounding digit counts and string lengths, and many
 * leaf values are nullable, so a section that is not sent stays null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Inherits the required, range-checked Empresa, Revenda, Proposta and Negociacao keys; Usuario
    /// is the only field this class itself marks Required.
    /// </summary>
    public class RequestConfimarVendaModel : VeiculoNegociacaoBaseModel
    {
        [Required]
        public int Usuario { get; set; }
        public string TipoTransacao { get; set; }
        public ConfimarVendaDadosPropostaModel DadosProposta { get; set; }
        public ConfimarVendaDadosEnderecoModel DadosEnderecoEmissaoNf { get; set; }
        public ConfirmarVendaDadosAdicionaisModel DadosAdicionais { get; set; }
        public ConfirmarVendaDadosCoaf Coaf { get; set; }
        public ConfirmarVendaDadosNegociacaoModel DadosNegociacao { get; set; }
        public ConfimarVendaDadosVeiculoModel Veiculo { get; set; }
        public ConfimarVendaDadosInformeVendaModel DadosInformeVenda { get; set; }
    }

    public class ConfimarVendaDadosEnderecoModel
    {
        public int? NroEndereco { get; set; }
    }

    public class ConfirmarVendaDadosCoaf
    {
        public string InformacoesAdicionais { get; set; }
    }

    /// <summary>
    /// Each property is an independent section with no attributes, so any of them may be null.
    /// </summary>
    public class ConfirmarVendaDadosAdicionaisModel
    {
        public ConfirmarVendaDadosProcessoReferenciadoModel ProcessoReferenciado { get; set; }
        public ConfirmarVendaDadosObservacaoCorpoNotaModel ObservacaoCorpoNota { get; set; }
        public ConfirmarVendaDadosObservacaoPadraoAlteradaModel ObservacaoPadraoAlterada { get; set; }
        public ConfimarVendaDadosRetiradaEntregaTransportadorModel RetiradaEntregaTransportador { get; set; }
        public ConfimarVendaDadosOutrasInformacoesModel OutrasInformacoes { get; set; }
        public ConfimarVendaDadosComercioExteriorModel ComercioExterior { get; set; }
        public ConfimarVendaDadosCrmModel Crm { get; set; }
        public ConfimarVendaDadosInformeVendasModel InformeVendas { get; set; }
        public ConfimarVendaDadosAvisoVendaModel AvisoVenda { get; set; }
        public ConfimarVendaDadosTsa1Tsa2Model Tsa1Tsa2 { get; set; }
        public ConfimarVendaDadosAvisoVendaValviviaModel AvisoVendaValvivia { get; set; }
        public ConfimarVendaDadosDeclaracaoVendaModel DeclaracaoVenda { get; set; }
        public ConfimarVendaDadosNfCancelamentoIndevidoModel NfCancelamentoIndevido { get; set; }
        public ConfimarVendaDadosControlePatrimonialModel ControlePatrimonial { get; set; }
    }

    /// <summary>
    /// The three Baixa fields are Required, while the Aquisicao fields are nullable; Range accepts
    /// null, so those fields are checked only when they carry a value.
    /// </summary>
    public class ConfimarVendaDadosControlePatrimonialModel
    {
        /// <summary>
        /// A 12-digit limit does not fit in an int, so the bounds are compared as doubles:
        /// 999999999999 passes, while 1000000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long BemBaixa { get; set; }

        [Required]
        public int AgregadoBaixa { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int TipoMovimentoBaixa { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int? RevendaAquisicao { get; set; }

        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int? TipoMovimentoAquisicao { get; set; }

        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long? BemAquisicao { get; set; }

        /// <summary>
        /// Fifteen nines is still below 2^53, so the double bound holds the exact value.
        /// </summary>
        [Range(0, 999999999999999, ErrorMessage = "Campo pode ter no máximo de 15 digitos")]
        public long? ContaPatrimonialAquisicao { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int? CentroCustoAquisicao { get; set; }
    }

    public class ConfimarVendaDadosNfCancelamentoIndevidoModel
    {
        public bool NotaCanceladaIndevidamente { get; set; }
        public long? Contato { get; set; }
    }

    public class ConfirmarVendaDadosNegociacaoModel
    {
        public ConfirmarVendaDadosValorVendaModel ValorVenda { get; set; }
        public ConfirmarVendaDadosFormaPagamentoModel FormaPagamento { get; set; }
        public ConfirmarVendaDadosFinanciamentoModel Financiamento { get; set; }
    }

    public class ConfirmarVendaDadosFormaPagamentoModel
    {
        public ConfirmarVendaFormaPagamentoModel[] FormasPagamento { get; set; }
    }

    public class ConfirmarVendaDadosFinanciamentoModel
    {
        public int? Financeira { get; set; }
    }

    /// <summary>
    /// NumeroPagamento is the only non-nullable field here, so it reads as 0 when unset; all of the
    /// UsadoCp fields may be null.
    /// </summary>
    public class ConfirmarVendaFormaPagamentoModel
    {
        public int NumeroPagamento { get; set; }
        public int? Avaliacao { get; set; }
        public int? UsadoCpEmpresa { get; set; }
        public int? UsadoCpRevenda { get; set; }
        public long? UsadoCpTitulo { get; set; }
        public string UsadoCpDuplicata { get; set; }
        public int? UsadoCpCliente { get; set; }
        public string UsadoCpTipo { get; set; }
    }

    /// <summary>
    /// AgruparDuplicata is a plain bool, so it is false when unset; the ICMS-ST base and the
    /// ICMS-ST value are nullable and may each be absent.
    /// </summary>
    public class ConfirmarVendaDadosValorVendaModel
    {
        public bool AgruparDuplicata { get; set; }
        public decimal? BaseCalculoIcmsSt { get; set; }
        public decimal? ValorIcmsSt { get; set; }
    }

    /// <summary>
    /// MaxLength bounds the shipping place to 50 characters and its state code to two, e.g. "SP".
    /// </summary>
    public class ConfimarVendaDadosComercioExteriorModel
    {
        [MaxLength(50)]
        public string LocalEmbarque { get; set; }

        [MaxLength(2)]
        public string UFEmbarque { get; set; }
    }

    public class ConfirmarVendaDadosObservacaoCorpoNotaModel
    {
        public string Observacao { get; set; }
    }

    public class ConfirmarVendaDadosObservacaoPadraoAlteradaModel
    {
        public int? Codigo { get; set; }
        public string Observacao { get; set; }
    }

    /// <summary>
    /// Both code fields are unbounded ints, while NumeroProcesso is capped at 60 characters.
    /// </summary>
    public class ConfirmarVendaDadosProcessoReferenciadoModel
    {
        public int? OrigemProcesso { get; set; }
        public int? TipoAtoConcessorio { get; set; }

        [MaxLength(60)]
        public string NumeroProcesso { get; set; }
    }

    public class ConfimarVendaDadosPropostaModel
    {
        public int? IndicadorPresenca { get; set; }
        public int? ClienteEmissaoNf { get; set; }

        /// <summary>
        /// The attribute requires the whole value to match, so only an uppercase 'S' or 'N' passes.
        /// A lowercase 's' fails, and so does an unset char, because its '\0' converts to non-empty
        /// text.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não.")]
        public char ConsumidorFinal { get; set; }
    }

    /// <summary>
    /// Holds mileage, three dates and two period counts, all nullable; this PrazoFinanciamento is a
    /// separate value from the CRM section's field of the same name.
    /// </summary>
    public class ConfimarVendaDadosOutrasInformacoesModel
    {
        public long? KmMedia { get; set; }
        public DateTime? DataSaidaNfe { get; set; }
        public DateTime? DataSeguro { get; set; }
        public DateTime? DataLicenciamento { get; set; }
        public int? PeriodoTroca { get; set; }
        public int? PrazoFinanciamento { get; set; }
    }

    public class ConfimarVendaDadosCrmModel
    {
        public string FormaAquisicao { get; set; }
        public string Arrendatario { get; set; }
        public string CodigoMolicarVeiculoTroca { get; set; }

        /// <summary>
        /// Range skips null, so an omitted year passes, while 1899 or a five-digit year fails.
        /// </summary>
        [Range(1900, 9999, ErrorMessage = "Campo deve ter 4 dígitos")]
        public int? AnoVeiculoTroca { get; set; }
        public DateTime? DataEntrega { get; set; }
        public int? PrazoFinanciamento { get; set; }
    }

    /// <summary>
    /// All four tax codes are non-nullable ints, so an unset one reads as 0, and none of them is
    /// range-checked.
    /// </summary>
    public class ConfimarVendaDadosVeiculoModel
    {
        public string DescricaoVeiculo { get; set; }
        public int CodigoTributacaoVeiculo { get; set; }
        public int CodigoTributacaoOpcionais { get; set; }
        public int CodigoTributacaoFrete { get; set; }
        public int CodigoTributacaoSeguro { get; set; }
    }

    public class ConfimarVendaDadosInformeVendasModel
    {
        public int? ModalidadeVenda { get; set; }
        public int? QtdParcelas { get; set; }
    }

    /// <summary>
    /// MaxLength caps the leasing contract at 20 characters and the transfer code at three; the
    /// numeric and bonus fields have no bounds.
    /// </summary>
    public class ConfimarVendaDadosAvisoVendaModel
    {
        public int? TipoVenda { get; set; }
        public int? FormaPagamento { get; set; }

        [MaxLength(20)]
        public string NumeroContratoLeasing { get; set; }

        [MaxLength(3)]
        public string CodigoTransfConcessionaria { get; set; }
        public int? NumeroNotaFiscalGmb { get; set; }
        public decimal? BonusFabrica { get; set; }
        public decimal? BonusGmcard { get; set; }
    }

    public class ConfimarVendaDadosTsa1Tsa2Model
    {
        public int? TipoPagamento { get; set; }
        public int? AgenteFinanceiro { get; set; }
    }

    public class ConfimarVendaDadosAvisoVendaValviviaModel
    {
        public int? TipoPagamento { get; set; }
        public int? CodClienteCondutor { get; set; }
    }

    /// <summary>
    /// GarantiaEstendida defaults to false, and NumeroGarantia is limited to ten characters whether
    /// or not that flag is set.
    /// </summary>
    public class ConfimarVendaDadosDeclaracaoVendaModel
    {
        public bool GarantiaEstendida { get; set; }

        [MaxLength(10)]
        public string NumeroGarantia { get; set; }
    }

    public class ConfimarVendaDadosRetiradaEntregaTransportadorModel
    {
        public int? FretePorConta { get; set; }
        public int? CodigoTransportador { get; set; }

        [MaxLength(7)]
        public string PlacaVeiculo { get; set; }
        /// <summary>
        /// QtdVolumes is a decimal, while both weights are doubles, so combining them needs an
        /// explicit conversion.
        /// </summary>
        public decimal? QtdVolumes { get; set; }
        public double? PesoLiquido { get; set; }
        public double? PesoBruto { get; set; }

        [MaxLength(60)]
        public string Numero { get; set; }

        [MaxLength(20)]
        public string EspecieVolume { get; set; }

        [MaxLength(20)]
        public string Marca { get; set; }
        public int? CodigoLocalRetirada { get; set; }
        public int? CodigoLocalEntrega { get; set; }
        public string UfEntrega { get; set; }
    }
}
