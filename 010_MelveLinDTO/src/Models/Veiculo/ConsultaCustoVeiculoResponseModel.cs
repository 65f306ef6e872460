/*
 * Describes one vehicle row returned by the cost query. It covers identification and description,
 * stock ages and dates, reservation details, a group of order fields ending in Ped, and price, tax
 * and entry-invoice values. Its rules sit only in DataAnnotations attributes. They take effect
 * only where a caller runs validation, and nothing in the class enforces them when a value is
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaCustoVeiculoResponseModel
    {
        public int Sequencia { get; set; }
        public string DesMarca { get; set; }
        public string DesModelo { get; set; }
        public string Modelo { get; set; }
        public string DesCor { get; set; }
        public string Pacote { get; set; }
        public string Opcionais { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public char? NovoUsado { get; set; }
        public int Empresa { get; set; }
        public int RevendaOrigem { get; set; }
        public int DiasEst { get; set; }
        public decimal ValorVenda { get; set; }
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Situacao { get; set; }
        public string Localizacao { get; set; }
        /// <summary>
        /// This char is non-nullable, so an unset value is '\0' rather than null. The nullable
        /// NovoUsado and Reservado can be null instead.
        /// </summary>
        public char SitLocalizacao { get; set; }
        public DateTime DataFatura { get; set; }
        public DateTime DataEntrada { get; set; }
        public DateTime? DataVenda { get; set; }
        public string DesComercializacao { get; set; }
        public char? Reservado { get; set; }
        public string NomeUsuarioReserva { get; set; }
        public char? TempoEstoqueDif { get; set; }
        /// <summary>
        /// Five nullable start/end pairs follow, one for each colour word in the names. Either end
        /// of a pair can be left null on its own.
        /// </summary>
        public int? QtdDiasIniCinza { get; set; }
        public int? QtdDiasFimCinza { get; set; }
        public int? QtdDiasIniVerde { get; set; }
        public int? QtdDiasFimVerde { get; set; }
        public int? QtdDiasIniAzul { get; set; }
        public int? QtdDiasFimAzul { get; set; }
        public int? QtdDiasIniVermelho { get; set; }
        public int? QtdDiasFimVermelho { get; set; }
        public int? QtdDiasIniPreto { get; set; }
        public int? QtdDiasFimPreto { get; set; }

        /// <summary>
        /// DataInicio is non-nullable while DataFim is nullable, so an unset start reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        public DateTime DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public DateTime? DataRecompra { get; set; }
        public string CorLinha { get; set; }
        /// <summary>
        /// There is no initializer, so the list is null unless the producer assigns one. Check it
        /// before iterating.
        /// </summary>
        public List<VeiBonusResumoModel> ListaBonus { get; set; }
        public int? Revenda { get; set; }
        public string TipoPintura { get; set; }

        /// <summary>
        /// When validation runs, MaxLength passes a null string and rejects any longer than the
        /// limit, here 10 characters.
        /// </summary>
        [MaxLength(10)]
        public string CorPed { get; set; }

        [MaxLength(50)]
        public string OpcionaisPed { get; set; }

        [MaxLength(17)]
        public string ChassiPed { get; set; }
        /// <summary>
        /// The nullable order fields that follow can all stay null when no order data is filled in.
        /// Their string neighbours carry MaxLength limits.
        /// </summary>
        public DateTime? DtaFaturaPed { get; set; }
        public DateTime? DtaLiberacaoPed { get; set; }
        public long? NumeroNotaFiscalPed { get; set; }
        public int? RevendaNotaFiscalPed { get; set; }

        [MaxLength(5)]
        public string SerieNotaFiscalPed { get; set; }

        [MaxLength(3)]
        public string TipoTransacaoPed { get; set; }
        public int? ContadorPed { get; set; }
        public int? SituacaoPed { get; set; }
        public int? AnoFabricacaoPed { get; set; }
        public int? AnoModeloPed { get; set; }

        [MaxLength(12)]
        public string DesSituacaoPed { get; set; }

        [MaxLength(40)]
        public string ObservacaoReservaPed { get; set; }
        public int? ClienteReservaPed { get; set; }

        [MaxLength(70)]
        public string NomeClienteReservaPed { get; set; }

        [MaxLength(50)]
        public string NomeVendedorReservaPed { get; set; }
        public int? RevendaReservaPed { get; set; }
        public int? VendedorReservaPed { get; set; }
        public int? RevendaOrigemPed { get; set; }
        public int? Pedido { get; set; }

        [MaxLength(10)]
        public string PedidoFabrica { get; set; }

        [MaxLength(4)]
        public string AcamentoPed { get; set; }
        public DateTime? DtaProgramadaped { get; set; }
        public DateTime? DtaProvavelPed { get; set; }
        public DateTime? DtaFaturadaPed { get; set; }
        public DateTime? DtaFimReservaPed { get; set; }

        [MaxLength(8)]
        public string DES_TIPO_PEDIDO_PED { get; set; }

        [MaxLength(100)]
        public string DesCombustivelPed { get; set; }
        /// <summary>
        /// From here on, price and cost figures use double, unlike ValorVenda, which is decimal.
        /// Mixing the two needs an explicit conversion.
        /// </summary>
        public double? PrecoPublico { get; set; }
        public double? FreteVenda { get; set; }
        public double? ValSeguro { get; set; }
        public double? PrecoReposicao { get; set; }
        /// <summary>
        /// Required on a non-nullable double always passes, because the value can never be null.
        /// Zero counts as supplied.
        /// </summary>
        [Required]
        public double PercentualLucro { get; set; }
        public double? PerPrecoMinimo { get; set; }
        public double? ValorRevisao { get; set; }
        public double? Custo { get; set; }
        public double? PrecoConcessionaria { get; set; }
        /// <summary>
        /// The Range bounds are doubles. On an int only negative values fail, because int tops out
        /// at 2,147,483,647, below 9,999,999,999.
        /// </summary>
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int PrecoMinimoComercializacao { get; set; }

        [MaxLength(10)]
        public string Cor { get; set; }
        public int? Categoria { get; set; }

        [MaxLength(40)]
        public string DesCategoria { get; set; }

        [MaxLength(11)]
        public string Renavam { get; set; }
        public char? Combustivel { get; set; }

        [MaxLength(35)]
        public string Identificacao { get; set; }

        [MaxLength(40)]
        public string Observacao { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Portas { get; set; }
        /// <summary>
        /// On this long the upper bound does apply: 10,000,000,000 fails and 9,999,999,999 passes.
        /// </summary>
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long NotaEntrada { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int EmpresaNfentrada { get; set; }
        /// <summary>
        /// By default, Required on a string rejects null, empty and whitespace-only values, unlike
        /// Required on the value-type members.
        /// </summary>
        [Required]
        public string SerieNotaNfentrada { get; set; }
        [Required]
        public string TipoTransacaoNfentrada { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int ContadorNfentrada { get; set; }

        [MaxLength(40)]
        public string DesSituacao { get; set; }
        /// <summary>
        /// Both rules apply, so the value must be non-blank and at most 100 characters.
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string DesVeiculo { get; set; }

        [MaxLength(40)]
        public string ObservacaoReserva { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int ClienteReserva { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int EmpresaVendedorReserva { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int RevendaVendedorReserva { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int VendedorReserva { get; set; }
        public char? TipoComercializacao { get; set; }
        public char? TipoVeiculo { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Departamento { get; set; }
        /// <summary>
        /// The value must be non-blank and at most 10 characters.
        /// </summary>
        [Required]
        [MaxLength(10)]
        public string Formula { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int PlanoCapitalizacao { get; set; }
        [Required]
        [Range(0, 9999999999.00, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int ValPresenteVenda { get; set; }
        /// <summary>
        /// The optional amounts from here on are nullable doubles, so a missing figure stays null
        /// instead of reading as zero.
        /// </summary>
        public double? ValCompra { get; set; }
        public char? Edicao { get; set; }

        [MaxLength(50)]
        public string VendedorVeiculo { get; set; }
        public double? ValBonus { get; set; }
        public double? SubTotal { get; set; }
        public double? ValOpcionais { get; set; }
        public double? ValorSubstTribut { get; set; }
        public double? ValIpi { get; set; }
        public double? ValAcessorios { get; set; }
        public double? ValDesconto { get; set; }
        public double? PrecoPublicoOri { get; set; }
    }
}
