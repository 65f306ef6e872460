using System;

namespace MelveLin.DTO.Results.CRM.Compartilhado;

/// <summary>
/// This is one proposal row for the manager view; the comments below give the source columns.
/// </summary>
public class VendaGerenteResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Ficha { get; set; }
    public long Contato { get; set; }
    public int Cliente { get; set; }
    public string NomeCliente { get; set; }
    public string Potencial { get; set; }
    public string DesModelo { get; set; }
    public string CorExterna { get; set; }
    /// <summary>
    /// DtaProposta is not nullable, so a row always needs a proposal date.
    /// </summary>
    public int Proposta { get; set; }
    public DateTime DtaProposta { get; set; }
    //Empresa	SMALLINT        COD_EMPRESA
    //Revenda	SMALLINT        COD_REVENDA
    //Ficha	INT				NRO_FICHA_ATD
    //Contato INT				Cod_Contato
    //Cliente INT				Cod_cliente
    //NomeCliente VARCHAR(80)	NOM_CLIENTE
    //Potencial	CHAR(1)			TIP_POTENCIAL_COMPRA
    //DesModelo VARCHAR(80)     DES_MODELO_VEICULO_TV
    //CorExterna CHAR(40)		COD_COR_EXTERNA
    //Proposta	INT				COD_PROPOSTA
    //DtaProposta DATE			DTA_INC_PROPOSTA
}
