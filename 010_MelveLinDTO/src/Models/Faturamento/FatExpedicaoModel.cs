/*
 * Defines two expedição shapes. FatExpedicaoModel extends IdentificadorBaseAtendimentoModel with
 * contact, transaction, cashier and tax values. ConsultaItensParaExpedicaoModel is a filter set
 * that pairs contact and romaneio codes with start and end dates; its nullable members may be left
 * unset.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatExpedicaoModel: IdentificadorBaseAtendimentoModel
    {
        public long Contato { get; set; }
        public char Origem { get; set; }
        public char Situacao { get; set; }
        /// <summary>
        /// MaxLength only limits the length. A null transaction passes, because the attribute
        /// accepts null.
        /// </summary>
        [MaxLength(3)]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Validation fails for any cashier number outside 0 to 99 inclusive, for example 100 or
        /// -1.
        /// </summary>
        [Range(0,99)]
        public int Caixa { get; set; }
        public char TipoOperacao { get; set; }
        public long? NumeroOrcamento { get; set; }
        public char TipoOS { get; set; }
        public char? Seguradora { get; set; }
        public int? ClienteEmissaoNF { get; set; }
        public char? TipoVenda { get; set; }
        public double? BaseIcmsSTVeiculo { get; set; }
        public double? ValorIcmsSTVeiculo { get; set; }
        public char? CalculaPisCofins { get; set; }
        public char? DiminuiIPIDoTotal { get; set; }
        public double? ValorPisST { get; set; }
        public double? ValorBasePCC { get; set; }
        public double? ValorCofinsPCC { get; set; }
        public double? ValorCSLL { get; set; }
        public char? NotaFiscalRevisaoSeparada { get; set; }
        public int? ClienteFaturamento { get; set; }
        public char? ExpedicaoBalcao { get; set; }
    }


    /// <summary>
    /// Revenda, Empresa and UtilizaProcessoSeparacao are the only non-nullable value types here.
    /// When the input omits them, they default to 0, 0 and false.
    /// </summary>
    public class ConsultaItensParaExpedicaoModel
    {
        public int Revenda { get; set; }
        public int Empresa { get; set; }
        public string Departamento { get; set; }
        /// <summary>
        /// Typed int? here, which is narrower than the long Contato of FatExpedicaoModel.
        /// </summary>
        public int? Contato { get; set; }
        public DateTime? ContatoPeriodoInicio { get; set; }
        public DateTime? ContatoPeriodoFim { get; set; }
        public int? Romaneio { get; set; }
        public DateTime? RomaneioPeriodoInicio { get; set; }
        public DateTime? RomaneioPeriodoFim { get; set; }
        public string Transportadora { get; set; }
        public string TipoTransacao { get; set; }
        public char? LiberadoExpedicao { get; set; }
        public bool UtilizaProcessoSeparacao { get; set; }
        public long? CampoPesquisa { get; set; }
        public char? ExibeExpedicaoBalcao { get; set; }
        public long? NroNotaFiscal { get; set; }
    }
}
