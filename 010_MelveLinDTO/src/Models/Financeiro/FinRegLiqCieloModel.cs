#region

using System;
using System.Collections.Generic;

#endregion

namespace MelveLin.DTO.Models.Financeiro;

/// <summary>
/// Header record of a Cielo settlement file. It holds the detail list and the trailer that close
/// the file.
/// </summary>
public class RegCieloHeaderModel
{
    /// <summary>
    /// Record type of the line, as read from the file.
    /// </summary>
    public int Reg { get; set; }
    public  int Estab  { get; set; }
    public DateTime  DtaProc  { get; set; }  // DATA DE PROCESSAMENTO
    public DateTime PerIni { get; set; }   // DATA INICIAL
    public DateTime PerFim { get; set; }   // DATA FINAL
    public int  Sequencia { get; set; }   // SEQUENCIA DO DESTINATARIO
    public string Empresa  { get; set; }   // NOME DA EMPRESA
    public int  OpcExt  { get; set; }   // OPCOES EXTRATO ELETRONICO
    public string  Van { get; set; }   // MODO DE TRANSMIS
    public string  CxPostal  { get; set; }    // CAIXA POSTAL ORIGEM
    public  string VerLayout  { get; set; }   // VERSAO DO LAY-OUT
    public string   UsoCielo  { get; set; }

    /// <summary>
    /// Detail records in file order. Each one carries its own receipts.
    /// </summary>
    public List<RegCieloDetalheResumoModel> RegistroDetalhe { get; set; }
    public RegCieloTrailerModel RegistroTrailer { get; set; }
}

/// <summary>
/// Summary detail record. The amounts come with separate sign fields.
/// </summary>
public class RegCieloDetalheResumoModel
{
    public  int Reg  { get; set; }
    public  int Estab  { get; set; }
    public  int NumRo  { get; set; }
    public string Parcela  { get; set; }
    public string Filler  { get; set; }
    public string Plano  { get; set; }
    public  int TipoTran  { get; set; }
    public DateTime  DtaApres  { get; set; }
    public DateTime DtaPagto { get; set; }   // DATA DO PAGTO
    public DateTime DtaEnvio  { get; set; }      // DATA DO ENVIO
    /// <summary>
    /// The sign is stored apart from ValBruto. Apply it before using the amount, or debits are read
    /// as credits.
    /// </summary>
    public string SinValBr { get; set; }        // SINAL VALOR BRUTO
    public Decimal ValBruto  { get; set; }      // VALOR BRUTO
    /// <summary>
    /// The same pattern holds for the commission, rejected, net, advance and fast-receipt amounts.
    /// </summary>
    public string  SinComis { get; set; }        // SINAL COMISSAO
    public Decimal ValComis  { get; set; }      // VALOR COMISSAO
    public string  SinValRej { get; set; }        // SINAL VALOR REJEITADO
    public Decimal ValRej  { get; set; }     // VALOR REJEITADO
    public string  SinValLiq { get; set; }        // SINAL VALOR LIQUIDO
    /// <summary>
    /// The net value is kept as its own field and is not computed from the gross and commission
    /// fields.
    /// </summary>
    public Decimal ValLiq  { get; set; }        // VALOR LIQUIDO
    public  int Banco  { get; set; }   // NUMERO DO BANCO
    public  int Agencia { get; set; }     // NUMERO DA AGENCIA
    /// <summary>
    /// Account number kept as text, so leading zeros and check characters are preserved.
    /// </summary>
    public string ContaCor { get; set; }     // NUMERO DA CONTA CORRENTE
    public  int Status  { get; set; }   // STATUS DO PAGAMENTO
    public  int QtdAceit  { get; set; }   // QT.TRAN-ACEITAS
    public string  UsoCielo1  { get; set; }
    public  int QtdRejeit { get; set; } // QT.TRAN-REJEITAS
    public string  IdRevenda  { get; set; }   // ID REVENDA
    public DateTime  DtaCapt  { get; set; }   // DATA DA CAPTURA
    public string  Origem  { get; set; }   // ORIGEM DA TRANSACAO
    public Decimal ValComp  { get; set; }   // VALOR BRUTO DA COMPRA
    public string  IdFinan { get; set; }   // IDENT DO FINANCIADOR
    public  int OperFinan  { get; set; }   // NUMERO DA OPER FINANCIADA
    public string  SinValAnt { get; set; }    // SINAL VL.ANTEC.OP.FINANC.
    public Decimal ValAnt  { get; set; }   // VALOR ANTEC OPERACAO FINANC
    public  int Bandeira  { get; set; }   // BANDEIRA
    /// <summary>
    /// Text key that ties together the detail lines of one summary.
    /// </summary>
    public string NumUniRo  { get; set; }        // UNIFICADOR DA CELULA
    public Decimal TaxaComis  { get; set; }      // TAXA DE COMISSAO DA BANDEIRA
    public Decimal Tarifa  { get; set; }   // TARIFA
    public Decimal TaxaGarant  { get; set; }     // TAXA DE GARANTIA
    public string   MeioCapt { get; set; } // MEIO DE CAPTURA
    public string   Numterm { get; set; } // NRO. DO TERMINAL DE CAPTURA
    public  int IdProduto  { get; set; }   // ID DO PRODUTO
    public string   MatrizPag { get; set; }        // INDICADOR DE MATRIZ DE PAGTO.
    public string    ReenvPag { get; set; }        // INDICADOR DE REENVIO POR PAGTO.
    public string  ConAplic 	  { get; set; }    // IND. CONTRATO APLICADO
    public string    UsoCielo2  { get; set; }    // USO CIELO
    public string  SinalRecRap  { get; set; }    // SINAL VL REC RAPIDA
    public Decimal ValRecRap   { get; set; }    // VL REC RAPIDA

    /// <summary>
    /// Receipt records that belong to this summary.
    /// </summary>
    public  List<RegCieloDetalheComprovanteModel> RegistroComprovante { get; set; }
}
