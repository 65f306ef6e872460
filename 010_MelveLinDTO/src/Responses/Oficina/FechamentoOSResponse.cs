/*
 * Data model for an OS closing response. FechamentoOSResponse is the root; it aggregates customer
 * codes (ClienteOS), two EnderecoClienteOS addresses, totals (TotalOS), payment conditions
 * (CondicaoPagamentoOS) and line items (FechamentoOSItem). Every type here is a plain property bag
 * with no logic, and only FechamentoOSItem.IndTot starts with a value other than its type default.
 * Nested objects and lists stay null until a producer assigns them.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Oficina
{
    public class FechamentoOSResponse
    {
        public Int32 Empresa { get; set; }
        public Int32 Revenda { get; set; }
        /// <summary>
        /// Int64, the same type as FechamentoOSItem.Contato.
        /// </summary>
        public Int64 Contato { get; set; }
        public string TipoTransacao { get; set; }
        public ClienteOS Clientes { get; set; }
        /// <summary>
        /// This and the next property share the EnderecoClienteOS type, one for parts and one for
        /// services, mirroring the split in ClienteOS.
        /// </summary>
        public EnderecoClienteOS EnderecoEmissaoNFPecas { get; set; }
        public EnderecoClienteOS EnderecoEmissaoNFServicos { get; set; }
        public TotalOS Totais { get; set; }
        /// <summary>
        /// Several conditions may be listed, each with its own Valor; nothing here checks that they
        /// add up to Totais.TotalGeral.
        /// </summary>
        public List<CondicaoPagamentoOS> CondicaoPagamento { get; set; }
        public List<FechamentoOSItem> Itens { get; set; }
        public string MensagemAlerta { get; set; }
        /// <summary>
        /// Plain bool, so an absent value reads as false.
        /// </summary>
        public bool CheckBoxConsumidorFinal { get; set; }
    }

    /// <summary>
    /// One line of the order. Amounts are Decimal, and the nullable fields tell "not set" (null)
    /// apart from zero.
    /// </summary>
    public class FechamentoOSItem
    {
        public String Tipo { get; set; }
        public Int32 Codigo { get; set; }
        public String TipoServico { get; set; }
        public String TipoServicoOS { get; set; }
        public String CodItem { get; set; }
        public String DesItem { get; set; }
        /// <summary>
        /// Values are only stored. For example, Qtde 2, ValUnitario 10 and ValDesconto 1 do not
        /// make ValTotal 19 by themselves, because this class does no arithmetic.
        /// </summary>
        public Decimal Qtde { get; set; }
        public Decimal ValUnitario { get; set; }
        /// <summary>
        /// PerDesconto and ValDesconto are separate stored fields; neither is derived from the
        /// other here.
        /// </summary>
        public Decimal PerDesconto { get; set; }
        public Decimal ValDesconto { get; set; }
        public Decimal? ValIPI { get; set; }
        public Decimal? AliquotaIPI { get; set; }
        public Decimal ValTotal { get; set; }
        public String Situacao { get; set; }
        public Int32 Lancamento { get; set; }
        /// <summary>
        /// Nullable, unlike Lancamento above it, so null marks it as unset.
        /// </summary>
        public Int32? NroLancamentoOS { get; set; }
        public String AcrescimoDesconto { get; set; }
        public String TipoDesconto { get; set; }
        public Int32? PoliticaPreco { get; set; }
        public Decimal? ValFranquia { get; set; }
        public Decimal? ValISSRetido { get; set; }
        public Int32? CodigoTributacao { get; set; }
        /// <summary>
        /// Starts at 1 for every new instance, so a deserializer that omits the field leaves it at
        /// 1 rather than 0.
        /// </summary>
        public Int32 IndTot { get; set; } = 1;
        public Decimal? ValICMSComoDesconto { get; set; }
        /// <summary>
        /// Non-nullable, unlike the other retained-tax amounts such as ValISSRetido, so it reads 0
        /// when unset.
        /// </summary>
        public Decimal ValINSSRetido { get; set; }
        public Decimal? ValICMSRetido { get; set; }
        public Decimal? ValFrete { get; set; }
        public Decimal? ValSeguro { get; set; }
        public Decimal? ValEmbalagem { get; set; }
        public Decimal? ValEncargosFinanceiros { get; set; }
        public Decimal? BaseICMSRetido { get; set; }
        /// <summary>
        /// This and the next field are strings rather than bools; their accepted values come from
        /// the producer.
        /// </summary>
        public String SomaICMSRetido { get; set; }
        public String CalcICMSRetidoSemSomarNF { get; set; }
        public Decimal? ValDescontoIRRF { get; set; }
        public String Substituicao { get; set; }
        public Decimal? BaseINSS { get; set; }
        public Decimal? ValBaseISSQNRetido { get; set; }
        public Decimal? PctPisImporta { get; set; }
        public Decimal? PctCofinsImporta { get; set; }
        public Decimal? ValRetencaoPis { get; set; }
        public Decimal? ValRetencaoCofins { get; set; }
        public Decimal? PctRentabilidade { get; set; }
        public Decimal? ValBCFCP { get; set; }
        public Decimal? AliqICMSCombPobre { get; set; }
        public Decimal? ValICMSCombPobreza { get; set; }
        public Decimal? ValBCFCPST { get; set; }
        public Decimal? AliqFCPST { get; set; }
        public Decimal? ValFCPST { get; set; }
        public String DrtRENNOTIA { get; set; }
        public String GarRecallLANRERIA { get; set; }
        public Int32 NroOS { get; set; }
        public Int64 Contato { get; set; }
        public Int32 NroSolicitacao { get; set; }
    }
    /// <summary>
    /// Order-level totals, all nullable. Nothing here sums them from the items; they hold whatever
    /// the producer computed.
    /// </summary>
    public class TotalOS
    {
        public Decimal? TotalAdicional { get; set; }
        public Decimal? TotalFranquia { get; set; }
        public Decimal? TotalPCC { get; set; }
        public String TextIssRetido { get; set; }
        public String HintIssRetido { get; set; }
        public Decimal? ISSRetido { get; set; }
        public Decimal? TotalICMSComoDesconto { get; set; }
        public Decimal? TotalINSSRetido { get; set; }
        public Decimal? TotalRetencaoPisCofins { get; set; }
        public Decimal? TotalIPI { get; set; }
        public Decimal? TotalICMSRetido { get; set; }
        public Decimal? TotalFundoCombateProbrezaST { get; set; }
        public Decimal? TotalGeral { get; set; }
        /// <summary>
        /// Typed Decimal? even though the names start with Permite, so they hold numbers rather
        /// than true or false.
        /// </summary>
        public Decimal? PermiteDescServicos { get; set; }
        public Decimal? PermiteDescPecas { get; set; }
        public Decimal? TotalServicos { get; set; }
        public Decimal? TotalPecas { get; set; }
        public Decimal? PerFranquiaPecas { get; set; }
        public Decimal? PerFranquiaServicos { get; set; }
        /// <summary>
        /// Nullable&lt;Int32&gt; is the same type as the int? used elsewhere in these files.
        /// </summary>
        public Nullable<Int32> TipoRateio { get; set; }
    }
    /// <summary>
    /// Four customer codes that split note issuing from billing, for parts and for services; all
    /// are Int32 and default to 0.
    /// </summary>
    public class ClienteOS
    {
        public Int32 ClienteEmissaoNFPecas { get; set; }
        public Int32 ClienteFaturamentoPecas { get; set; }
        public Int32 ClienteEmissaoNFServicos { get; set; }
        public Int32 ClienteFaturamentoServicos { get; set; }
    }
    /// <summary>
    /// One payment term: a code, a description, a day count and a Decimal amount.
    /// </summary>
    public class CondicaoPagamentoOS
    {
        public Int32 Condicao { get; set; }
        public String Descricao { get; set; }
        public int QuantidadeDias { get; set; }
        public Decimal Valor { get; set; }
    }
    /// <summary>
    /// Address fields are strings except NroEndereco, which is Int32 and so holds only a whole
    /// number.
    /// </summary>
    public class EnderecoClienteOS
    {
        public Int32 NroEndereco { get; set; }
        public String TipoVia { get; set; }
        public String Logradouro { get; set; }
        public String Bairro { get; set; }
        public String Municipio { get; set; }
        public String UF { get; set; }
        public String InscricaoEstadual { get; set; }
    }
}
