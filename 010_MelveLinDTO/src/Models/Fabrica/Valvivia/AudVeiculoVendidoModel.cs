/*
 * Holds one row for an Empresa and Veiculo with its TipoPagamento and AgenteFinanceiro.
 * DtaGeracao, DtaTransmissao, NumTransmissao, DtaRetorno, SituacaoRetorno and ClienteCondutor are
 * nullable, so each can be left empty.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Valvivia
{
    public class AudVeiculoVendidoModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        public int TipoPagamento { get; set; }
        public int AgenteFinanceiro { get; set; }
        public DateTime? DtaGeracao { get; set; }
        public DateTime? DtaTransmissao { get; set; }
        public int? NumTransmissao { get; set; }
        public DateTime? DtaRetorno { get; set; }
        public string? SituacaoRetorno { get; set; }
        public int? ClienteCondutor { get; set; }
    }
}
