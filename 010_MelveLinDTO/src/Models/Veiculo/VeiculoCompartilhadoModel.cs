/*
 * Gathers a vehicle's data alongside its FormulaCusteio: identity and model, pricing, tax
 * percentages, bonus and allowance amounts, references to the entry and exit invoices, correction
 * dates and five numbered Fp pairs.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculoCompartilhadoModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; } 
        public string FormulaCusteio { get; set; }
        public string Modelo { get; set; }
        public string Chassi { get; set; }
        public decimal? PrecoConcessionaria { get; set; }
        public DateTime? DtaVenda { get; set; }
        public DateTime? DtaFatFabrica { get; set; }
        public decimal? PlanoCapitalizacao { get; set; }
        public decimal? PctPisImporta { get; set; }
        public decimal? PctCofinsImporta { get; set; }
        public decimal? PctBasePis { get; set; }
        public char NovoUsado { get; set; }
        public decimal? ValHoldBack { get; set; }
        public decimal? ValContribuicao { get; set; }
        public decimal? ValFloorPlan { get; set; }
        public decimal? ValBonus { get; set; }
        /// <summary>
        /// These six NFEntrada fields, like the NFSaida group below, mirror the Empresa, Revenda,
        /// TipoTransacao, NumeroNotaFiscal, SerieNotaFiscal and Contador key of the FatMovimento
        /// classes; all are nullable, so an absent reference leaves all six null.
        /// </summary>
        public int? EmpresaNFEntrada { get; set; }
        public int? RevendaNFEntrada { get; set; }
        public string TipoTransacaoNFEntrada { get; set; }
        public long? NumeroNotaNFEntrada { get; set; }
        public string SerieNotaNFEntrada { get; set; }
        public int? ContadorNFEntrada { get; set; }
        /// <summary>
        /// DtaInicioCorrecao and DtaFimCorrecao are both nullable, so both must be checked before
        /// computing any span between them.
        /// </summary>
        public DateTime? DtaInicioCorrecao { get; set; }
        public DateTime? DtaFimCorrecao { get; set; }
        public DateTime? DtaRecompra { get; set; }
        public char? TipoVenda { get; set; }
        public decimal ValCompra { get; set; }
        public decimal? ValComissaoConcessionaria { get; set; }
        public int? EmpresaNFSaida { get; set; }
        public int? RevendaNFSaida { get; set; }
        public string TipoTransacaoNFSaida { get; set; }
        public long? NumeroNotaNFSaida { get; set; }
        public string SerieNotaFiscalNFSaida { get; set; }
        public int? ContadorNFSaida { get; set; }
        /// <summary>
        /// FpJuros1 to FpJuros5 pair by number with FpDias1 to FpDias5, each a double beside an
        /// int, and any member of a pair may be null.
        /// </summary>
        public double? FpJuros1 { get; set; }
        public int? FpDias1 { get; set; }
        public double? FpJuros2 { get; set; }
        public int? FpDias2 { get; set; }
        public double? FpJuros3 { get; set; }
        public int? FpDias3 { get; set; }
        public double? FpJuros4 { get; set; }
        public int? FpDias4 { get; set; }
        public double? FpJuros5 { get; set; }
        public int? FpDias5 { get; set; }
        
        public decimal? PrecoMinimoComercializacao { get; set; }
        public int? NotificacaoCredito { get; set; }
        /// <summary>
        /// PrecoPublico is a decimal here but a double in VeiModeloPrecoPublico, so assigning from
        /// that class needs an explicit cast.
        /// </summary>
        public decimal PrecoPublico { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Pacote { get; set; }
        public int?  Portas { get; set; }
        public char? TipoPintura { get; set; }
        public char? EdicaoModelo { get; set; }
        public decimal? FreteVenda { get; set; }
        public decimal? ValSeguro { get; set; }
        /// <summary>
        /// PercentualLucro is a non-nullable decimal that reads 0 when unset, while
        /// PercentualPrecoMinimo is nullable.
        /// </summary>
        public decimal  PercentualLucro { get; set; }
        public decimal? ValorRevisao { get; set; }
        public decimal? Custo { get; set; }
        public string Subsidio { get; set; }

        /// <summary>
        /// DtaEntrada is non-nullable and reads DateTime.MinValue when unset.
        /// </summary>
        public DateTime DtaEntrada { get; set; }

        public decimal? PercentualPrecoMinimo { get; set; }
    }
}
