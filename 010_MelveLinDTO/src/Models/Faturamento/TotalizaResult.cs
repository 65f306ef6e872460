/*
 * Returns the outcome of a totalization: which buttons stay enabled, whether to open the closing
 * or reconciliation screens, an alert message, an ICMS option letter and an NCM log list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento
{
    public class TotalizaResult
    {
        public bool BtnConsultaFechamentoEnabled { get; set; }
        public bool BtnConfirmaNfeEnabled { get; set; }
        public bool BtnTotalizaEnabled { get; set; }
        public char? CkbUsarEstesVlrsICMSRet { get; set; }
        public bool ChamaTelaFechamento { get; set; }
        public bool ChamaTelaConciliarNfFechamentoMovimentacaoInterna { get; set; }
        public string MensagemAlerta { get; set; }
        public List<ItensLogNcm> Log { get; set; }
    }
}
