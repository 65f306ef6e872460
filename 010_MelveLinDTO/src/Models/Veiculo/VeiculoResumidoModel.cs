/*
 * Maps a vehicle row to a short set of public columns and carries the rest of the row's data in
 * protected properties. Only the eight public properties have Column attributes naming their
 * database columns. They are virtual, so a subclass can override them. The protected properties
 * have no attributes, and nothing in this class reads them. Only this class or a subclass can get
 * or set them, and Json.NET skips them under its default settings, so a serialized instance shows
 * just the public eight.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculoResumidoModel
    {
        [Column("EMPRESA")]
        public virtual int Empresa { get; set; }

        [Column("VEICULO")]
        public virtual string Veiculo { get; set; }

        [Column("COR")]
        public virtual string Cor { get; set; }

        [Column("CHASSI")]
        public virtual string Chassi { get; set; }

        [Column("MODELO")]
        public virtual string Modelo { get; set; }

        [Column("NOVO_USADO")]
        public virtual string NovoUsado { get; set; }

        /// <summary>
        /// This column name has no underscore, unlike the REVENDA_ORIGEM column of
        /// VeiDadosPedidoModel. A mapper keyed on Column names must match this spelling.
        /// </summary>
        [Column("REVENDAORIGEM")]
        public virtual int RevendaOrigem { get; set; }

        [Column("OPCIONAIS")]
        public virtual string Opcionais { get; set; }

        /// <summary>
        /// The four Tributa values are plain ints with no range rule, and each defaults to 0 when
        /// never set.
        /// </summary>
        protected int TributaFrete { get; set; }

        protected int TributaSeguro { get; set; }
        
        protected int TributaVeiculo { get; set; }
        
        protected int TributaOpcionais { get; set; }
        
        protected int Departamento { get; set; }
        
        protected string Formula { get; set; }
        
        /// <summary>
        /// Nullable, so a vehicle with no reservation client or order holds null rather than 0.
        /// </summary>
        protected int? ClienteReserva { get; set; }
        
        protected int? Pedido { get; set; }
        
        protected string Situacao { get; set; }
        
        /// <summary>
        /// Non-nullable chars default to '\0'. An unset TipoComercializacao, Reservado or
        /// TipoVeiculo is therefore the null character, not a space or a letter.
        /// </summary>
        protected char TipoComercializacao { get; set; }
        
        protected string DesVeiculo { get; set; }
        
        /// <summary>
        /// DtaEntrada, DtaFatFabrica and DtaInicioCorrecao are non-nullable, so an unset one is
        /// DateTime.MinValue rather than null. Code testing for a missing date must compare against
        /// that value.
        /// </summary>
        protected DateTime DtaEntrada { get; set; }

        protected DateTime DtaFatFabrica { get; set; }

        protected DateTime DtaInicioCorrecao { get; set; }

        /// <summary>
        /// Money amounts use decimal for exact base-ten arithmetic. AliquotaIpi and the other rates
        /// and percentages further down use double.
        /// </summary>
        protected decimal ValCompra { get; set; }
        
        protected decimal ValCustoContabil { get; set; }

        /// <summary>
        /// As a double, a rate such as 0.1 is stored only approximately, so sums or products of
        /// these fields can differ slightly from the decimal result.
        /// </summary>
        protected double AliquotaIpi { get; set; }

        protected char Reservado { get; set; }
        
        protected char TipoVeiculo { get; set; }

        protected DateTime? DtaVenda { get; set; }
        
        protected DateTime? DtaFimCorrecao { get; set; }
        
        protected DateTime? DtaCompraFabrica { get; set; }
        
        protected decimal? PrecoConcessionaria { get; set; }
        
        protected int? NotificacaoCredito { get; set; }
        
        protected DateTime? DtaNotificacaoCredito { get; set; }
        
        protected decimal? ValComissaoConcessionaria { get; set; }
        
        protected decimal? ValComissaoVendedor { get; set; }

        /// <summary>
        /// Photos are raw byte arrays held whole in memory, and each defaults to null rather than
        /// an empty array.
        /// </summary>
        protected byte[] FotoFrente { get; set; }
        
        protected byte[] FotoTraseira { get; set; }
        
        protected byte[] FotoLateral { get; set; }
        
        protected byte[] FotoInterna { get; set; }
        
        protected DateTime? DtaRecompra { get; set; }
        
        protected decimal? PlanoCapitalizacao { get; set; }

        protected long? PosicaoFiscal { get; set; }

        /// <summary>
        /// These reservation fields are separate nullables and nothing here ties them together, so
        /// a reservation date can be set without a seller or an end date.
        /// </summary>
        protected DateTime? DtaReserva { get; set; }
        
        protected int? EmpresaVendedorReserva { get; set; }
        
        protected int? RevendaVendedorReserva { get; set; }
        
        protected int? VendedorReserva { get; set; }
        
        protected DateTime? DtaFimReserva { get; set; }
        
        protected string ObservacaoReserva { get; set; }
        
        /// <summary>
        /// Sellers are identified by three values, empresa, revenda and vendedor, in both the
        /// Veiculo and the Vd groups. Each of the three is nullable on its own.
        /// </summary>
        protected int? EmpresaVendedorVeiculo { get; set; }
        
        protected int? RevendaVendedorVeiculo { get; set; }
        
        protected int? VendedorVeiculo { get; set; }
        
        protected int? EmpresaVendedorVd { get; set; }
        
        protected int? RevendaVendedorVd { get; set; }
        
        protected int? VendedorVd { get; set; }
        
        /// <summary>
        /// The Nffrete, Nfsaida and Nfentrada groups each split an invoice reference into empresa,
        /// revenda, a long number, serie, transaction type and counter. The NumeroNotaVendaDireta
        /// group has only the last four of these.
        /// </summary>
        protected int? EmpresaNffrete { get; set; }
        
        protected int? RevendaNffrete { get; set; }
        
        protected long? NumeroNotaFiscalNffrete { get; set; }
        
        protected string SerieNotaFiscalNffrete { get; set; }
        
        protected string TipoTransacaoNffrete { get; set; }
        
        protected int? ContadorNffrete { get; set; }
        
        protected int? EmpresaNfsaida { get; set; }
        
        protected int? RevendaNfsaida { get; set; }
        
        protected long? NumeroNotaNfsaida { get; set; }
        
        protected string SerieNotaFiscalNfsaida { get; set; }
        
        protected string TipoTransacaoNfsaida { get; set; }
        
        protected int? ContadorNfsaida { get; set; }
        
        protected int? NumeroPortas { get; set; }
        
        protected long? NumeroNotaVendaDireta { get; set; }
        
        protected string SerieNotaFiscalVendaDireta { get; set; }
        
        protected string TipoTransacaoVendaDireta { get; set; }
        
        protected int? ContadorVendaDireta { get; set; }
        
        protected int? EmpresaNfentrada { get; set; }
        
        protected int? RevendaNfentrada { get; set; }
        
        protected long? NumeroNotaNfentrada { get; set; }
        
        protected string SerieNotaNfentrada { get; set; }
        
        protected string TipoTransacaoNfentrada { get; set; }
        
        protected int? ContadorNfentrada { get; set; }
        
        protected decimal? ValPresenteVenda { get; set; }
        
        protected int? Quilometragem { get; set; }
        
        protected int? RevendaBanco { get; set; }
        
        protected int? Banco { get; set; }
        
        protected decimal? ValorGarantia { get; set; }
        
        protected DateTime? DtaInclusaoGarantia { get; set; }
        
        protected DateTime? DtaBaixaGarantia { get; set; }
        
        protected string NumeroNotaGarantia { get; set; }
        
        protected string SituacaoAuxiliar { get; set; }
        
        protected string Localizacao { get; set; }
        
        protected int? FornecedorVendadireta { get; set; }
        
        protected int? ModalidadeVendaLorneren { get; set; }
        
        /// <summary>
        /// These nullable chars hold one-character codes, and null means not set, which is distinct
        /// from any character.
        /// </summary>
        protected char? IpiVenda { get; set; }
        
        protected decimal? PrecoMinimoComercializacao { get; set; }
        
        protected char? TipoVenda { get; set; }
        
        /// <summary>
        /// Unlike its nullable neighbours, CategoriaVeiculo is a plain int and defaults to 0 when
        /// unset.
        /// </summary>
        protected int CategoriaVeiculo { get; set; }
        
        protected decimal? ValHoldback { get; set; }
        
        protected decimal? ValBonus { get; set; }
        
        protected decimal? ValFloorPlan { get; set; }
        
        protected decimal? ValContribuicao { get; set; }
        
        protected string FormaAquisicao { get; set; }
        
        protected byte[] FotoDocumento { get; set; }

        /// <summary>
        /// Each Envia flag matches a photo array above by name. They are separate properties, so a
        /// flag can be set while its photo is null.
        /// </summary>
        protected char? EnviaFotoFrente { get; set; }
        
        protected char? EnviaFotoTraseira { get; set; }
        
        protected char? EnviaFotoLateral { get; set; }
        
        protected char? EnviaFotoInterna { get; set; }
        
        protected char? EnviaFotoDocumento { get; set; }
        
        protected char? PagoFabrica { get; set; }
        
        protected char? VdPagaFabrica { get; set; }

        /// <summary>
        /// EmpresaAfx, RevendaAfx, BemAfx and AgregadoAfx are stored side by side, and only BemAfx
        /// is a long.
        /// </summary>
        protected int? EmpresaAfx { get; set; }

        protected int? RevendaAfx { get; set; }

        protected long? BemAfx { get; set; }

        protected int? AgregadoAfx { get; set; }

        protected char? LocadoControleLocacoes { get; set; }

        protected long? LocPropostaReserva { get; set; }

        protected long? LocContratoReserva { get; set; }

        protected char? Alienado { get; set; }

        /// <summary>
        /// Juros and dias come in five numbered pairs, from FpJuros1 with FpDias1 through FpJuros5
        /// with FpDias5. There is no list, so a sixth pair would need two more properties.
        /// </summary>
        protected double? FpJuros1 { get; set; }

        protected int? FpDias1 { get; set; }

        protected double? FpJuros2 { get; set; }

        protected int? FpDias2 { get; set; }

        protected double? FpJuros3 { get; set; }

        protected int? FpDias3 { get; set; }

        protected double? FpJuros4 { get; set; }

        protected int? FpDias4 { get; set; }

        protected double? FpJuros5 { get; set; }

        protected int? FpDias5 { get; set; }

        protected DateTime? DtaRevisaoEntrega { get; set; }

        protected int? UsuRevisaoEntrega { get; set; }

        protected char? EnviadoH3s { get; set; }

        protected char? ExibeEstoqueveicMmc { get; set; }

        /// <summary>
        /// The Pct fields are doubles, and the class does not fix whether five percent is stored as
        /// 5 or 0.05.
        /// </summary>
        protected double? PctPisImporta { get; set; }

        protected double? PctCofinsImporta { get; set; }

        protected double? PctBasePis { get; set; }

        protected double? PctBaseCofins { get; set; }

        /// <summary>
        /// This pair sits beside DtaInicioCorrecao and DtaFimCorrecao, but here both dates are
        /// nullable.
        /// </summary>
        protected DateTime? DtaInicioCorrecaoPosvenda { get; set; }

        protected DateTime? DtaFimCorrecaoPosvenda { get; set; }

        protected string VersaoRenault { get; set; }

        protected char? ExibeSiteCarclick { get; set; }

        protected int? QtdParcelas { get; set; }

        protected string CodigoFci { get; set; }

        protected double? PrcImportacaoCi { get; set; }

        protected char? OrigemVeiculo { get; set; }

        protected double? PctImpostoImportacao { get; set; }

        protected double? AliqMajoracaoCofins { get; set; }

        protected string VeiObs { get; set; }

        protected DateTime? DtaEntradaEstoque { get; set; }

        protected char? ComAvalias { get; set; }

        protected string DesAvalias { get; set; }

        protected int? UsuRespComunicado { get; set; }

        protected DateTime? DtaComunicado { get; set; }

        protected int? UsuRespTransferencia { get; set; }

        protected DateTime? DtaTransferencia { get; set; }

        protected int? CfopVendaDireta { get; set; }

        protected int? Cest { get; set; }

        protected int? CodigoExtarifario { get; set; }

        protected int? TipoReserva { get; set; }

        protected string SituacaoDesbloqueio { get; set; }

        protected string MotivoBloqueio { get; set; }

        protected decimal? PrecoTemp { get; set; }

        protected string CodEanGtin { get; set; }

        protected string CodEanTribGtin { get; set; }

        protected int? IdVersao { get; set; }

        /// <summary>
        /// EnviadoDatalake and DtaEnviadoDatalake are separate nullables, so either can be set
        /// without the other.
        /// </summary>
        protected char? EnviadoDatalake { get; set; }

        protected DateTime? DtaEnviadoDatalake { get; set; }

        protected int? CodSegmentoNcm { get; set; }

        protected string CodFipe { get; set; }

        protected DateTime? DtaCancNotaVendaDireta { get; set; }

        protected int? RevendaTransfSelrozo { get; set; }

        protected string CorInterna { get; set; }

        /// <summary>
        /// These three photo arrays have no matching Envia flag, unlike FotoFrente through
        /// FotoDocumento.
        /// </summary>
        protected byte[] FotoExtra1 { get; set; }

        protected byte[] FotoExtra2 { get; set; }

        protected byte[] FotoChassi { get; set; }

        protected char? DespachanteRestricao { get; set; }

        protected string DespachanteComentario { get; set; }

        protected int? MOrdem { get; set; }

        protected double? PerComissaoConcessionaria { get; set; }

        protected string CodBarra { get; set; }

        protected string CodBarraTrib { get; set; }

        /// <summary>
        /// IdTransferencia is a long, while RevendaTransfSelrozo and most other ids here are int.
        /// </summary>
        protected long? IdTransferencia { get; set; }

        protected string UfEmplacamento { get; set; }

        protected double? ValDocumentacao { get; set; }

        protected char? DisponivelEcommerce { get; set; }

        /// <summary>
        /// Decimal and nullable, so an unpriced vehicle holds null rather than 0.
        /// DisponivelEcommerce above is a separate flag and is not checked against this price.
        /// </summary>
        protected decimal? PrecoEcommerce { get; set; }
    }
}
