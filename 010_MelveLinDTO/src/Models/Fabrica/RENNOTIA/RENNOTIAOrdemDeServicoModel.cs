/*
 * Newtonsoft.Json contract for a nested service-order payload. The root holds a version, an
 * extraction date, a DMS name, a pass identifier, the concessionario account, one customer, one
 * vehicle and a list of orders. Each order nests complaints, executed services with their workers
 * and materials, and a labour-and-parts valuation. RennotiaGeralOsDadosModel is a flat row without
 * JSON attributes that gathers customer, vehicle, order and valuation fields into a single record.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Every property here maps to a fixed camelCase JSON name through JsonProperty, so renaming a
    /// C# property leaves the wire format unchanged, while editing an attribute string changes it.
    /// </summary>
    public class RENNOTIAOrdemDeServicoModel
    {
        [JsonProperty("versao")]
        public string Versao { get; set; }
        /// <summary>
        /// Nullable, so a missing extraction date stays null; with default Newtonsoft settings it
        /// is written as a JSON null rather than left out.
        /// </summary>
        [JsonProperty("dataExtracaoDMS")]
        public DateTime? DataExtracaoDMS { get; set; }
        [JsonProperty("dms")]
        public string Dms { get; set; }
        [JsonProperty("identificadorPassagem")]
        public string IdentificadorPassagem { get; set; }
        [JsonProperty("concessionario")]
        public RennotiaConcessionarioModel Concessionario { get; set; }
        [JsonProperty("cliente")]
        public RennotiaClienteModel Cliente { get; set; }
        [JsonProperty("veiculo")]
        public RennotiaVeiculoModel Veiculo { get; set; }
        /// <summary>
        /// A list, so one payload can carry several orders that share the single customer and
        /// vehicle above.
        /// </summary>
        [JsonProperty("ordemServico")]
        public List<RennotiaOrdemServicoModel> OrdemServico { get; set; }
    }
    public class RennotiaClienteModel
    {
        [JsonProperty("nomeRazaoSocial")]
        public string NomeRazaoSocial { get; set; }
        [JsonProperty("cpfOuCNPJ")]
        public string CpfOuCNPJ { get; set; }
        /// <summary>
        /// Telefone is a long, so it is written as a JSON number: formatting characters cannot be
        /// kept, and a leading zero is lost.
        /// </summary>
        [JsonProperty("telefone")]
        public long Telefone { get; set; }
        [JsonProperty("eMail")]
        public string EMail { get; set; }
        [JsonProperty("municipio")]
        public string Municipio { get; set; }
        [JsonProperty("uf")]
        public string Uf { get; set; }
    }
    public class RennotiaConcessionarioModel
    {
        [JsonProperty("conta")]
        public string Conta { get; set; }
        [JsonProperty("razaoSocial")]
        public string RazaoSocial { get; set; }
    }
    /// <summary>
    /// The three labour totals are independent doubles and nothing here derives one from another,
    /// so values such as 100, 10 and 90 must be set together by the caller.
    /// </summary>
    public class RennotiaMaoDeObraModel
    {
        [JsonProperty("totalAntesDoDesconto")]
        public double TotalAntesDoDesconto { get; set; }
        [JsonProperty("desconto")]
        public double Desconto { get; set; }
        [JsonProperty("totalAposDesconto")]
        public double TotalAposDesconto { get; set; }
    }
    public class RennotiaMaterialUtilizadoModel
    {
        [JsonProperty("numeroItem")]
        public string NumeroItem { get; set; }
        [JsonProperty("denominacao")]
        public string Denominacao { get; set; }
        /// <summary>
        /// Quantidade is a nullable int, so a missing quantity serializes as null, while Valor is a
        /// non-nullable double that defaults to 0.
        /// </summary>
        [JsonProperty("quantidade")]
        public int? Quantidade { get; set; }
        [JsonProperty("valor")]
        public double Valor { get; set; }
        [JsonProperty("faturamentoStatus")]
        public string FaturamentoStatus { get; set; }
        [JsonProperty("faturamento")]
        public DateTime? Faturamento { get; set; }
        [JsonProperty("faturamentoNF")]
        public string FaturamentoNF { get; set; }
    }
    public class RennotiaOrdemServicoModel
    {
        /// <summary>
        /// JsonIgnore keeps Contato out of the payload, so the value travels with the object in
        /// memory but is never written to or read from the JSON.
        /// </summary>
        [JsonIgnore]
        public long Contato { get; set; }
        [JsonProperty("numeroOS")]
        public int NumeroOS { get; set; }
        [JsonProperty("statusOS")]
        public string StatusOS { get; set; }
        [JsonProperty("reclamacao")]
        public List<RennotiaReclamacaoModel> Reclamacao { get; set; }
        /// <summary>
        /// All four order dates are nullable; an order with no encerramento, for example, sends
        /// that field as null.
        /// </summary>
        [JsonProperty("abertura")]
        public DateTime? Abertura { get; set; }
        [JsonProperty("previsaoEntrega")]
        public DateTime? PrevisaoEntrega { get; set; }
        [JsonProperty("encerramento")]
        public DateTime? Encerramento { get; set; }
        [JsonProperty("liberacao")]
        public DateTime? Liberacao { get; set; }
        [JsonProperty("servicoExecutado")]
        public List<RennotiaServicoExecutadoModel> ServicoExecutado { get; set; }
        [JsonProperty("valorizacao")]
        public RennotiaValorizacaoModel Valorizacao { get; set; }
    }
    /// <summary>
    /// Same three-value shape as RennotiaMaoDeObraModel, kept as its own type for the pecaMaterial
    /// branch of the valuation.
    /// </summary>
    public class RennotiaPecaMaterialModel
    {
        [JsonProperty("totalAntesDoDesconto")]
        public double TotalAntesDoDesconto { get; set; }
        [JsonProperty("desconto")]
        public double Desconto { get; set; }
        [JsonProperty("totalAposDesconto")]
        public double TotalAposDesconto { get; set; }
    }
    public class RennotiaProdutivoModel
    {
        [JsonProperty("cpf")]
        public string Cpf { get; set; }
        [JsonProperty("nome")]
        public string Nome { get; set; }
        /// <summary>
        /// A double, so fractional time such as 1.5 is accepted; this type does not fix the unit.
        /// </summary>
        [JsonProperty("tempoExecutado")]
        public double TempoExecutado { get; set; }
    }
    public class RennotiaReclamacaoModel
    {
        [JsonProperty("sequencial")]
        public int Sequencial { get; set; }
        /// <summary>
        /// Defaults to an empty string, so a complaint created without a description serializes as
        /// "" instead of null.
        /// </summary>
        [JsonProperty("descricaoReclamacao")]
        public string DescricaoReclamacao { get; set; } = "";
    }
    public class RennotiaServicoExecutadoModel
    {
        [JsonProperty("sequencial")]
        public int Sequencial { get; set; }
        [JsonProperty("tipoOS")]
        public string TipoOS { get; set; }
        [JsonProperty("descricaoServico")]
        public string DescricaoServico { get; set; }
        [JsonProperty("setor")]
        public string Setor { get; set; }
        [JsonProperty("codigoTprMontadora")]
        public string CodigoTprMontadora { get; set; }
        /// <summary>
        /// TempoPadraoReparo and ApontamentoHorasRealizadas are separate doubles; nothing here
        /// derives either one from the other or from the Produtivo times.
        /// </summary>
        [JsonProperty("tempoPadraoReparo")]
        public double TempoPadraoReparo { get; set; }
        [JsonProperty("apontamentoHorasRealizadas")]
        public double ApontamentoHorasRealizadas { get; set; }
        [JsonProperty("valorServico")]
        public double ValorServico { get; set; }
        [JsonProperty("faturamentoStatus")]
        public string FaturamentoStatus { get; set; }
        [JsonProperty("faturamento")]
        public DateTime? Faturamento { get; set; }
        [JsonProperty("faturamentoNF")]
        public string FaturamentoNF { get; set; }
        /// <summary>
        /// The seven flags are non-nullable bools, so each serializes as true or false and defaults
        /// to false; they are independent, and no combination is constrained here.
        /// </summary>
        [JsonProperty("flagRetrabalho")]
        public bool FlagRetrabalho { get; set; }
        [JsonProperty("flagImobilizado")]
        public bool FlagImobilizado { get; set; }
        [JsonProperty("flagComplementoServico")]
        public bool FlagComplementoServico { get; set; }
        [JsonProperty("flagServicoExecutado")]
        public bool FlagServicoExecutado { get; set; }
        [JsonProperty("flagServicoCancelado")]
        public bool FlagServicoCancelado { get; set; }
        [JsonProperty("flagServicoFaturado")]
        public bool FlagServicoFaturado { get; set; }
        [JsonProperty("flagServicoCortesia")]
        public bool FlagServicoCortesia { get; set; }
        /// <summary>
        /// A plain int that defaults to 0; nothing here ties it to a Sequencial in the order's
        /// Reclamacao list.
        /// </summary>
        [JsonProperty("vinculoReclamacaoSeq")]
        public int VinculoReclamacaoSeq { get; set; }
        /// <summary>
        /// Produtivo and MaterialUtilizado are nested lists; if left null, default Newtonsoft
        /// settings write null rather than an empty array.
        /// </summary>
        [JsonProperty("produtivo")]
        public List<RennotiaProdutivoModel> Produtivo { get; set; }
        [JsonProperty("materialUtilizado")]
        public List<RennotiaMaterialUtilizadoModel> MaterialUtilizado { get; set; }
    }
    /// <summary>
    /// Groups the labour and parts totals of one order under the valorizacao key.
    /// </summary>
    public class RennotiaValorizacaoModel
    {
        [JsonProperty("maoDeObra")]
        public RennotiaMaoDeObraModel MaoDeObra { get; set; }
        [JsonProperty("pecaMaterial")]
        public RennotiaPecaMaterialModel PecaMaterial { get; set; }
    }
    public class RennotiaVeiculoModel
    {
        [JsonProperty("chassi")]
        public string Chassi { get; set; }
        [JsonProperty("placa")]
        public string Placa { get; set; }
        [JsonProperty("modelo")]
        public string Modelo { get; set; }
        /// <summary>
        /// A non-nullable int, so an unknown mileage goes out as 0.
        /// </summary>
        [JsonProperty("kmAtual")]
        public int KmAtual { get; set; }
    }
    /// <summary>
    /// Its Contato matches the JsonIgnore field on RennotiaOrdemServicoModel in name and type, and
    /// Empresa, Revenda, Protocolo and Sequencial appear only here.
    /// </summary>
    public class RennotiaGeralOsDadosModel
    {
        public long Contato { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Modelo { get; set; }
        public int KmAtual { get; set; }
        /// <summary>
        /// Reuses the nested valuation types directly, so the totals carry over as whole objects
        /// instead of being flattened.
        /// </summary>
        public RennotiaMaoDeObraModel MaoDeObra { get; set; }
        public RennotiaPecaMaterialModel PecaMaterial { get; set; }
        public int NumeroOS { get; set; }
        public string StatusOS { get; set; }
        public DateTime? Abertura { get; set; }
        /// <summary>
        /// Not nullable here, unlike RennotiaOrdemServicoModel.PrevisaoEntrega, so an absent value
        /// becomes DateTime.MinValue.
        /// </summary>
        public DateTime PrevisaoEntrega { get; set; }
        public DateTime? Encerramento { get; set; }
        public DateTime? Liberacao { get; set; }
        public string NomeRazaoSocial { get; set; }
        public string CpfOuCNPJ { get; set; }
        /// <summary>
        /// Telefone and KmAtual keep the same types as in RennotiaClienteModel and
        /// RennotiaVeiculoModel, so values copy across without conversion.
        /// </summary>
        public long Telefone { get; set; }
        public string EMail { get; set; }
        public string Municipio { get; set; }
        public string Uf { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Protocolo { get; set; }
        public int Sequencial { get; set; }
    }
}
