/*
 * Update payload. The Original-prefixed fields hold the company, dealer, proposal, negotiation and
 * payment number of one payment. The nullable fields carry the financial approver, the approval
 * time and the new situation.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo;

public class AtualizaStatusAprovacaoModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalProposta { get; set; }
    public int OriginalNegociacao { get; set; }
    public int OriginalNumeroPagamento { get; set; }
    public int? UsuFinanceiro { get; set; }
    public DateTime? DtaAprFinanceiro { get; set; }
    public char? Situacao { get; set; }
}
