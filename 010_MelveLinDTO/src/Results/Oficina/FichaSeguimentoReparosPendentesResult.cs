/*
 * Holds a pending repair request. Both dates are nullable, and DesCancelamento is read from
 * MOTIVO_CANCELAMENTO.
 */
using System;

namespace MelveLin.DTO.Results.Oficina;

public class FichaSeguimentoReparosPendentesResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public string DesSolicitacao { get; set; }
    public DateTime? DtaInclusao { get; set; }
    public DateTime? DtaExclusao { get; set; }
    public string DesMotivo { get; set; }
    public string DesCancelamento { get; set; }
    /*
 COD_EMPRESA
COD_REVENDA
CHAVE_CONTATO
DES_SOLICITACAO
DTA_INCLUSAO
DTA_EXCLUSAO
DES_MOTIVO
MOTIVO_CANCELAMENTO
 */
}
