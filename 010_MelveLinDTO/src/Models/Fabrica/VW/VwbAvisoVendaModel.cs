/*
 * Plain record with no validation or column attributes, so nothing here bounds its values; the
 * dates, transmission number and CpfGerenteTransmissao are nullable, while Empresa, TipoPagamento
 * and AgenteFinanceiro always hold a number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbAvisoVendaModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        public int TipoPagamento { get; set; }
        public int AgenteFinanceiro { get; set; }
        public DateTime? DtaGeracao { get; set; }
        public DateTime? DtaTransmissao { get; set; }
        public int? NumTransmissao { get; set; }
        public DateTime? DtaRetorno { get; set; }
        public string SituacaoRetorno { get; set; }
        public long? CpfGerenteTransmissao { get; set; }
    }
}
