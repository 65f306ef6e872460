using System;

namespace MelveLin.DTO.Results.CRM.Compartilhado;

/// <summary>
/// This is one seller agenda row; the block comment below maps each property to its source column
/// and SQL type.
/// </summary>
public class AgendasVendedorResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Contato { get; set; }
    public int Cliente { get; set; }
    public string NomeCliente { get; set; }
    public string Vendedor { get; set; }
    /// <summary>
    /// Ficha and the dates are nullable, so rows with no ficha or no contact date still map.
    /// </summary>
    public long? Ficha { get; set; }
    public string Potencial { get; set; }
    public int Proposta { get; set; }
    public DateTime? DtaContato { get; set; }
    public string ModeloInteresse { get; set; }
    public string DesContato { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// NovoUsado is a single nullable char taken from a CHAR(1) column.
    /// </summary>
    public char? NovoUsado { get; set; }
    public string Telefone { get; set; }
    public string Celular { get; set; }
    public DateTime? DtaUltimoContato { get; set; }
    public string Atividade { get; set; }
    public DateTime? Previsao { get; set; }
    public string Comentario { get; set; }
    /// <summary>
    /// CodigoCor is an integer colour code, not a colour name.
    /// </summary>
    public int CodigoCor { get; set; }
    /*Empresa	SMALLINT    COD_EMPRESA
    Revenda	SMALLINT	COD_REVENDA
    Contato INT	COD_CONTATO
    Cliente	INT	COD_CLIENTE
    Nome VARCHAR(80) NOM_CLIENTE
    Vendedor VARCHAR(80) NOM_FUNCIONARIO
    Ficha INT	NRO_FICHA_ATD
    Potencial	CHAR(1)	TIP_POTENCIAL_COMPRA
    Proposta	INT		COD_PROPOSTA
    DtaContato DATE DTA_CONTATO
    ModeloInteresse	CHAR(70) COD_MODELO_TV 	COD_MODELO_TV
    DesContato	VARCHAR(40)	DES_CONTATO
    Email VARCHAR(255) EMAIL_VENDEDOR/EMAIL
    NovoUsado CHAR(1) USADO 	IND_NOVO_USADO
    Telefone CHAR(30) COD_TEL_VENDEDOR/ VENDEDOR_TEL (NRO_TELEFONE + ‘/ ‘ +  NRO_RAMAL)/ CLIENTE_TEL (TEL CELULAR ?)   TEL
    Celular	VARCHAR(20)		COD_TEL_CELULAR
    DtaUltimoContato DATE DTA_ULTIMO_CONTATO
    Atividade VARCHAR(80) NOM_TP_CONTATO
    Previsao DATE DTA_AGENDAMENTO
    Comentario VARCHAR(255) TXT_AGENDAMENTO
    CodigoCor INT	Cod_cor	COD_COR*/
}
