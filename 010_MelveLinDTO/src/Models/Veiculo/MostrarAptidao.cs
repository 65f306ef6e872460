/*
 * Flat display record of a vehicle's transfer aptitude. It combines the aptitude flags, debt
 * amounts, transfer authorization, establishment and payment slip fields into one object bound to
 * camelCase JSON keys. Every property is a string, including the flags, the amounts and the
 * authorization time, so nothing here parses or checks them. Any code that needs a boolean, a
 * number or a date must convert the text itself and decide what to do with empty or malformed
 * values.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class MostrarAptidao
    {
        [JsonProperty("chassi")]
        public string Chassi { get; set; }
        [JsonProperty("ufJurisdicao")]
        public string UfJurisdicao { get; set; }
        /// <summary>
        /// This flag is carried as text, like the other yes/no fields below, so comparisons must
        /// match whatever string the producer writes.
        /// </summary>
        [JsonProperty("comunicacaoComDetranFalhou")]
        public string ComunicacaoComDetranFalhou { get; set; }
        /// <summary>
        /// All reasons for non-aptitude share one string rather than a list, so separating them is
        /// left to the reader.
        /// </summary>
        [JsonProperty("motivosParaNaoAptidao")]
        public string MotivosParaNaoAptidao { get; set; }
        [JsonProperty("veiculoApto")]
        public string VeiculoApto { get; set; }
        [JsonProperty("veiculoBaixado")]
        public string VeiculoBaixado { get; set; }
        [JsonProperty("veiculoComAlarme")]
        public string VeiculoComAlarme { get; set; }
        [JsonProperty("veiculoComLicenciamentoProvisorio")]
        public string VeiculoComLicenciamentoProvisorio { get; set; }
        [JsonProperty("veiculoComPendenciaDeEmissaoCrv")]
        public string VeiculoComPendenciaDeEmissaoCrv { get; set; }
        [JsonProperty("veiculoComRecall")]
        public string VeiculoComRecall { get; set; }
        [JsonProperty("veiculoComRestricaoImpeditivaNoDetran")]
        public string VeiculoComRestricaoImpeditivaNoDetran { get; set; }
        [JsonProperty("veiculoComRestricaoJudicial")]
        public string VeiculoComRestricaoJudicial { get; set; }
        [JsonProperty("veiculoComRestricaoNaReceitaFederal")]
        public string VeiculoComRestricaoNaReceitaFederal { get; set; }
        [JsonProperty("veiculoComRestricaoPgfn")]
        public string VeiculoComRestricaoPgfn { get; set; }
        [JsonProperty("veiculoComRouboFurto")]
        public string VeiculoComRouboFurto { get; set; }
        [JsonProperty("veiculoSemAtpv")]
        public string VeiculoSemAtpv { get; set; }
        /// <summary>
        /// These three long names are bound to identical JSON keys, so shortening a C# name leaves
        /// the key intact as long as JsonProperty is kept.
        /// </summary>
        [JsonProperty("veiculoTemAutorizacaoTransferenciaParaEstabelecimentoDiferenteDoEstabelecimentoConsultante")]
        public string VeiculoTemAutorizacaoTransferenciaParaEstabelecimentoDiferenteDoEstabelecimentoConsultante { get; set; }
        [JsonProperty("veiculoTemComunicacaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante")]
        public string VeiculoTemComunicacaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante { get; set; }
        [JsonProperty("veiculoTemIntencaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante")]
        public string VeiculoTemIntencaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante { get; set; }
        /// <summary>
        /// The debt amounts are strings, so sums or comparisons first need a parse with a chosen
        /// culture.
        /// </summary>
        [JsonProperty("existemDebitos")]
        public string ExistemDebitos { get; set; }
        [JsonProperty("valDebitoLicenciamento")]
        public string ValDebitoLicenciamento { get; set; }
        [JsonProperty("valDebitoIPVA")]
        public string ValDebitoIPVA { get; set; }
        [JsonProperty("valDebitoMulta")]
        public string ValDebitoMulta { get; set; }
        [JsonProperty("valDebitoDPVAT")]
        public string ValDebitoDPVAT { get; set; }
        [JsonProperty("valTaxasDebDiversos")]
        public string ValTaxasDebDiversos { get; set; }
        /// <summary>
        /// The JSON key is tranferenciaCPFOperador with CPF in uppercase, which differs in casing
        /// from the cpfOperador keys used by the other models.
        /// </summary>
        [JsonProperty("tranferenciaCPFOperador")]
        public string TranferenciaCPFOperador { get; set; }
        /// <summary>
        /// The authorization time is text here, unlike the DateTime in
        /// RetornoDadosTransferenciaModel.
        /// </summary>
        [JsonProperty("dataHoraAutorizacao")]
        public string DataHoraAutorizacao { get; set; }
        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }
        [JsonProperty("nome")]
        public string Nome { get; set; }
        [JsonProperty("renavam")]
        public string Renavam { get; set; }
        [JsonProperty("numeroCrv")]
        public string NumeroCrv { get; set; }
        [JsonProperty("tipoCrv")]
        public string TipoCrv { get; set; }
        /// <summary>
        /// The payment slip fields are held as strings, as in EspelhoDemostrativoModel.
        /// </summary>
        [JsonProperty("codigoBarras")]
        public string CodigoBarras { get; set; }
        [JsonProperty("valorBoleto")]
        public string ValorBoleto { get; set; }
        [JsonProperty("dtaBoleto")]
        public string DtaBoleto { get; set; }
    }
}
