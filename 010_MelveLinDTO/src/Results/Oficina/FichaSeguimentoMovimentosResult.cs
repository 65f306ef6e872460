/*
 * Holds one movement in a vehicle follow-up history, such as a service order or invoice
 * transaction with its date, seller, client and odometer. The trailing comment lists the source
 * columns in property order.
 */
using System;

namespace MelveLin.DTO.Results.Oficina;

public class FichaSeguimentoMovimentosResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long NroOs { get; set; }
    public string TipoOs { get; set; }
    public long NumeroNotaFiscal { get; set; }
    public string SerieNotaFiscal { get; set; }
    public string TipoTransacao { get; set; }
    public string DesTipoTransacao { get; set; }
    /// <summary>
    /// Filled from NRO_CONTADOR_CHV, according to the column list below.
    /// </summary>
    public int Contador { get; set; }
    public DateTime DtaProcessamento { get; set; }
    public string NomeFantasia { get; set; }
    public string NomeVendedor { get; set; }
    public string NomeCliente { get; set; }
    /// <summary>
    /// This is the only nullable numeric here, so rows without an odometer-rollover value map to
    /// null.
    /// </summary>
    public int? NroVirada { get; set; }
    public long Kilometragem { get; set; }
    
    /*COD_EMPRESA
        COD_REVENDA
        NRO_OS
        TIP_OS
        NRO_NOTA_FISCAL_OFI
        COD_SERIE_NOTA_FISCAL
        COD_TRANSACAO
        DES_TRANSACAO
        NRO_CONTADOR_CHV
        DTA_PROCESSAMENTO
        NOM_FANTASIA
        VEND_NOME
        NOM_CLIENTE
        NRO_VIRADA_ODOMETRO
        COD_KILOMETRAGEM*/
}
