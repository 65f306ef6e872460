/*
 * Holds one service line performed on an order. Quantidade is a decimal filled from
 * QTD_SERVICO_ORCADA, and Nome from VEND_NOME, per the column list below.
 */
using System;

namespace MelveLin.DTO.Results.Oficina;

public class FichaSeguimentoServicosRealizadosResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long NroOs { get; set; }
    public int NroLancamento { get; set; }
    public int Servico { get; set; }
    public string ModeloServico { get; set; }
    public string MaoDeObra { get; set; }
    public string DesResumida { get; set; }
    public decimal Quantidade { get; set; }
    public string Nome { get; set; }
    public DateTime DtaEmissao { get; set; }
    /*
 COD_EMPRESA
COD_REVENDA
NRO_OS
NRO_LANCAMENTO
COD_SERVICO
DES_COMPLEMENTAR
COD_SERVICO
QTD_SERVICO_ORCADA
VEND_NOME
DTA_EMISSAO
 */
}
