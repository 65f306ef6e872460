/*
 * Holds one service order in the follow-up history. Contato comes from CHAVE_CONTATO and
 * CategoriaOs from TIP_GRUPO_CAT_VEICULO, per the column list below.
 */
using System;

namespace MelveLin.DTO.Results.Oficina;

public class FichaSeguimentoOrdemServicoResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public long NroOs { get; set; }
    public int Situacao { get; set; }
    public string DesSituacao { get; set; }
    public string CategoriaOs { get; set; }
    public DateTime DtaEmissao { get; set; }
    /// <summary>
    /// This is null when the order has no closing date.
    /// </summary>
    public DateTime? DtaEncerramento { get; set; }
    public long Kilometragem { get; set; }
    public string Observacao { get; set; }
    public string NomeVendedor { get; set; }
    /*
COD_EMPRESA
COD_REVENDA
CHAVE_CONTATO
NRO_OS
COD_SIT_OS
DES_SIT_OS
TIP_GRUPO_CAT_VEICULO
DTA_EMISSAO
DTA_ENCERRAMENTO
NRO_KILOMETRAGEM
OBSERVACAO
VEND_NOME
*/
}
