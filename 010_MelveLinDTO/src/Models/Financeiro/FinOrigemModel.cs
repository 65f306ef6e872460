/*
 * Describes one finance Origem record as a plain data object whose only behaviour is
 * DataAnnotations validation. Empresa, Revenda, Codigo, Descricao and TipoOrigem are required, the
 * Conta* account strings are capped at 15 characters, and the one-letter flags are limited by
 * StringLength(1) plus a character-class pattern. Nothing here reads, writes or cross-checks
 * fields: a validator such as Validator.TryValidateObject or MVC model binding applies the
 * attributes one property at a time. Properties with no attribute, including every nullable int
 * and double, accept any value or null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro;

/// <summary>
/// Has no constructor or initialisers, so every string property starts null and every int starts at
/// 0 until a binder or caller sets it.
/// </summary>
public class FinOrigemModel
{
    /// <summary>
    /// Required cannot fail on a non-nullable int because it always holds a value, so an unset
    /// Empresa passes as 0. Unlike FinParametroBaseModel, no Range bounds it here.
    /// </summary>
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    /// <summary>
    /// Same as Empresa: Required never rejects an int, so Codigo 0 passes validation.
    /// </summary>
    [Required]
    public int Codigo { get; set; }
    
    /// <summary>
    /// Required rejects null, empty and whitespace-only text by default, and StringLength(30) then
    /// rejects longer text. A 30-character description passes; a 31-character one fails.
    /// </summary>
    [Required]
    [StringLength(30)]
    public string Descricao { get; set; }
    
    /// <summary>
    /// Takes one or two characters with no character restriction: "A" and "AB" pass, "ABC" fails
    /// StringLength, and "" or " " fails Required.
    /// </summary>
    [Required]
    [StringLength(2)]
    public string TipoOrigem { get; set; } 
    /// <summary>
    /// No attribute, so null and any int pass.
    /// </summary>
    public int? RevendaIntegracao { get; set; }
    
    /// <summary>
    /// StringLength ignores null, so each optional Conta* account code may be omitted. When one is
    /// set, a 16-character value fails the 15-character cap.
    /// </summary>
    [StringLength(15)]
    public string ContaValor { get; set; } 
    
    [StringLength(15)]               
    public string ContaHoldBack { get; set; }
    
    [StringLength(15)]                
    public string ContaContribuicao { get; set; }
    
    [StringLength(15)]                
    public string ContaBonus { get; set; }
    
    [StringLength(15)]                
    public string ContaFloorPlan { get; set; }
    
    [StringLength(15)]                
    public string ContaDesconto { get; set; }
    
    [StringLength(15)]                
    public string ContaAcrescimo { get; set; }
    
    [StringLength(15)]                
    public string ContaMulta { get; set; }
    
    [StringLength(15)]                
    public string ContaDespesas { get; set; }
       
    /// <summary>
    /// RegularExpressionAttribute requires the whole value to match, so together with
    /// StringLength(1) only "B", "C" or "N" pass. "b" fails because the pattern is case-sensitive,
    /// "BC" fails both checks, and null or empty skips the pattern entirely.
    /// </summary>
    [StringLength(1)]
    [RegularExpression(@"[BCN]", ErrorMessage = "Apenas os caracteres B,C e N são permitidos (B -> Banco  C -> Caixa  N -> Nota de Despesas)")]
    public string Utilizacao { get; set; }
    
    [StringLength(15)]                
    public string ContaIRRF { get; set; }
    
    [StringLength(15)]                
    public string ContaPisRetido { get; set; }
    
    [StringLength(15)]                
    public string ContaConfinsRetido { get; set; }
    
    [StringLength(15)]                
    public string ContaCSLL { get; set; }
    
    [StringLength(15)]                
    public string ContaINSSRetido { get; set; }
    
    [StringLength(15)]                
    public string ContaISSQNRetido { get; set; }
    
    /// <summary>
    /// Same S/N rule as the other flags below: exactly "S" or "N", or null. No default is set, so
    /// an unset flag stays null rather than "N".
    /// </summary>
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S-> Sim , N-> Não)")]
    public string ConsiderarValorHoldBack { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S-> Sim , N-> Não)")]
    public string ConsiderarValorFloorPlan { get; set; }
    /// <summary>
    /// The Rateio* values are unvalidated nullable ints. Most share a suffix with a Conta*
    /// property, but nothing here links them or checks them together.
    /// </summary>
    public int? RateioValor { get; set; }
    public int? RateioINSSRetido { get; set; }
    public int? RateioPISRetido { get; set; }
    public int? RateioCofinsRetido { get; set; }
    public int? RateioCSLL { get; set; }
    public int? RateioIRRF { get; set; }
    public int? RateioISSQNRetido { get; set; }
    
    /// <summary>
    /// Debit and credit accounts come in pairs per tax name, but validation treats each
    /// independently, so one side can be set while the other is null.
    /// </summary>
    [StringLength(15)]                
    public string ContaDebitoPis { get; set; }
    
    [StringLength(15)]                
    public string ContaCreditoPis { get; set; }
    
    [StringLength(15)]                
    public string ContaDebitoCofins { get; set; }
    
    [StringLength(15)]                
    public string ContaCreditoCofins { get; set; }
    
    [StringLength(15)]                
    public string ContaDebitoICMS { get; set; }
    
    [StringLength(15)]                
    public string ContaCreditoICMS { get; set; }
    
    [StringLength(15)]                
    public string ContaDebitoISSQN { get; set; }
    
    [StringLength(15)]                
    public string ContaCreditoISSQN { get; set; }
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S-> Sim , N-> Não)")]
    public string TransportarValorHoldBack { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S-> Sim , N-> Não)")]
    public string TransportarValorFloorPlan { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S-> Sim , N-> Não)")]
    public string IntegraPagamentoRevOrigem { get; set; }
    
    [StringLength(15)]                
    public string ContaTransitoriaFilial { get; set; }
    /// <summary>
    /// No attribute, so any int or null passes.
    /// </summary>
    public int? HistoricoPadrao { get; set; }
    
    [StringLength(15)]                
    public string ContaICMSReduzido { get; set; }
    
    [StringLength(15)]                
    public string ContaICMSReduzidoCR { get; set; }
    
    [StringLength(15)]                
    public string ContaICMSRetido { get; set; }
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S-> Sim , N-> Não)")]
    public string TransportarValorContribuicao { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S-> Sim , N-> Não)")]
    public string ConsiderarValorContribuicao { get; set; }
    /// <summary>
    /// No Range is applied, so validation accepts any double, including negatives or values over
    /// 100. Nothing here compares PercentualAlerta with PercentualBloqueio.
    /// </summary>
    public double? PercentualAlerta { get; set; }
    public double? PercentualBloqueio { get; set; }
    public int? UsuarioAlerta { get; set; }
    
    /// <summary>
    /// Free text of up to 1000 characters; its internal format is not checked here.
    /// </summary>
    [StringLength(1000)]
    public string MarcasValidas { get; set; }
    
    /// <summary>
    /// Only "F" or "M" pass, as a whole single-character match; a lowercase letter or any other
    /// letter fails.
    /// </summary>
    [StringLength(1)]
    [RegularExpression(@"[FM]", ErrorMessage = "Apenas os caracteres F e M são permitidos (F -> Frete de Veículo  M -> Montagem de Máquinas)")]        
    public string UtilizacaoOrigem { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim (Estoque)  N -> Não )")] 
    public string VeiculoEstoque { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim (Vendido)  N -> Não )")] 
    public string VeiculoVendido { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim (Estoque/Transferido)  N -> Não )")]             
    public string VeiculoTransferido { get; set; }
    
    /// <summary>
    /// Both payment-origin fields are free text of up to 100 characters with no pattern.
    /// </summary>
    [StringLength(100)]
    public string CaixaOrigemPagamento { get; set; }
    
    [StringLength(100)]
    public string BancoOrigemPagamento { get; set; }    
    [StringLength(15)]                
    public string ContaContribRetidas { get; set; }
    public int? RateioContribRetidas { get; set; }
    
    /// <summary>
    /// Three-way flag that accepts only "C", "F" or "A". Null also passes, so an unset value is not
    /// turned into any of the three by validation.
    /// </summary>
    [StringLength(1)]
    [RegularExpression(@"[CFA]", ErrorMessage = "Apenas os caracteres C,F e A são permitidos (C -> Cliente  F -> Fornecedor  A -> Ambos)")]         
    public string ClienteFornecedor { get; set; }
    
    /// <summary>
    /// Like every S/N flag here, leaving it out is valid, so code that reads it must handle null as
    /// well as "S" and "N".
    /// </summary>
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")]          
    public string InativoConsultas { get; set; }
    
    [StringLength(15)]                
    public string ContaPartidaPisRetido { get; set; }
    
    [StringLength(15)]                
    public string ContaPartidaCofinsRetido { get; set; }
    
    [StringLength(15)]                
    public string ContaPartidaCSLL { get; set; }
    
    [StringLength(15)]                
    public string ContaPartidaICMSRetido { get; set; }
    
    [StringLength(15)]                
    public string ContaSomaMEI { get; set; }
    public int? RateioSomaMEI { get; set; }
    
    [StringLength(15)]                
    public string ContaPartidaSomaMei { get; set; }
    
    [StringLength(15)]                 
    public string ContaCartorio { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")] 
    public string SolicitaAprovacaoOrigem { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")] 
    public string UtilizaAnaliseCredital { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")] 
    public string ObrigarValISSRetido { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")]        
    public string ObrigarValPisST { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")]         
    public string ObrigarValCofinsST { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")]         
    public string ObrigarValIRRF { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")]         
    public string ObrigarValCSLL { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")]         
    public string ObrigarValINSSRetido { get; set; }
    
    /// <summary>
    /// Free text of up to 200 characters; no pattern constrains its contents.
    /// </summary>
    [StringLength(200)]
    public string DepartObrigPisCofins { get; set; }    
    
    /// <summary>
    /// No Range on either percentage, so any double or null passes.
    /// </summary>
    public double? PCTPisOrigem { get; set; }
    public double? PCTCofinsOrigem { get; set; }
    
    [StringLength(1)]
    [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S e N são permitidos (S -> Sim  N -> Não )")]        
    public string GerarPrevisaoPagar { get; set; }
    
    [StringLength(15)]                
    public string ContaICMSRetidoRec { get; set; }
    public int? RateioContaICMSRetidoRec { get; set; }
    
    [StringLength(15)]                
    public string ContaPartidaICMSRetidoRec { get; set; }
    
    [StringLength(15)]                 
    public string ContaINSSRetidoEmpresa { get; set; }
    public int? RateioINSSRetidoEmpresa { get; set; }
    
    [StringLength(15)]                
    public string ContaPartidaINSSRetEmpresa { get; set; }
    
    /// <summary>
    /// The Hist* properties are unvalidated nullable ints. Most match a Conta* property by suffix,
    /// as HistValor and ContaValor do, but nothing here enforces that pairing or requires one when
    /// the other is set.
    /// </summary>
    public int? HistValor { get; set; }
    public int? HistHoldBack { get; set; }
    public int? HistContribuicao { get; set; }
    public int? HistBonus { get; set; }
    public int? HistFloorPlan { get; set; }
    public int? HistDesconto { get; set; }
    public int? HistAcrescimo { get; set; }
    public int? HistMulta { get; set; }
    public int? HistDespesas { get; set; }
    public int? HistIRRF { get; set; }
    public int? HistPisRetido { get; set; }
    public int? HistCofinsRetido { get; set; }
    public int? HistCSLL { get; set; }
    public int? HistINSSRetido { get; set; }
    public int? HistISSQNRetido { get; set; }
    public int? HistDebitoPis { get; set; }
    public int? HistCreditoPis { get; set; }
    public int? HistDebitoCofins { get; set; }
    public int? HistCreditoCofins { get; set; }
    public int? HistDebitoICMS { get; set; }
    public int? HistCreditoICMS { get; set; }
    public int? HistDebitoISSQN { get; set; }
    public int? HistCreditoISSQN { get; set; }
    public int? HistTransitoriaFilial { get; set; }
    public int? HistICMSReduzido { get; set; }
    public int? HistICMSReduzidoCR { get; set; }
    public int? HistICMSRetido { get; set; }
    public int? HistContribRetidas { get; set; }
    public int? HistPartidaPisRetido { get; set; }
    public int? HistPartidaCofinsRetido { get; set; }
    public int? HistPartidaCSLL { get; set; }
    public int? HistPartidaICMSRetido { get; set; }
    public int? HistSomaMEI { get; set; }
    public int? HistPartidaSomaMEI { get; set; }
    public int? HistCartorio { get; set; }
    public int? HistICMSRetidoRec { get; set; }
    public int? HistPartidaICMSRetidoRec { get; set; }
    public int? HistINSSRetidoEmpresa { get; set; }
    public int? HistPartidaINSSRetEmpresa { get; set; }
}
