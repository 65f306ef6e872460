/*
 * Declares Newtonsoft.Json contracts for third-party service requisitions, supplier validation and
 * a quality-control row. Requisition data forms a chain: TelaRequisicaoServicoTerceiroRequest
 * holds the identifying fields, InfoRequisicaoTerceiro adds descriptive, value, supplier and
 * approver fields, and ConsultaRequisicaoTerceiroResult adds four boolean flags. Because each
 * level inherits the one below, a serialized result is one flat object holding every field of the
 * chain. The result can be created empty, for deserialization, or seeded from a request.
 */
using MelveLin.DTO.Models.Oficina;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Only Fornecedor is nullable, so an absent supplier arrives as null while a missing Empresa
    /// or Servico becomes 0.
    /// </summary>
    public class ValidaFornecedorRequest
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("servico")]
        public virtual int Servico { get; set; }
        [JsonProperty("fornecedor")]
        public virtual int? Fornecedor { get; set; }
    }

    public class ValidaFornecedorResult
    {
        [JsonProperty("nomefornecedor")]
        public virtual string NomeFornecedor { get; set; }
        /// <summary>
        /// This JSON key also appears on ConsultaRequisicaoTerceiroResult, so both payloads expose
        /// the flag under the same name.
        /// </summary>
        [JsonProperty("usuarioaprovadorvisible")]
        public virtual bool UsuarioAprovadorVisible { get; set; }
    }

    public class ConsultaRequisicaoTerceiroResult : InfoRequisicaoTerceiro
    {
        [JsonProperty("valorcustoservicoenabled")]
        public virtual bool ValorCustoServicoEnabled { get; set; }
        [JsonProperty("valorservicoenabled")]
        public virtual bool ValorServicoEnabled { get; set; }
        [JsonProperty("fornecedorenabled")]
        public virtual bool FornecedorEnabled { get; set; }
        [JsonProperty("usuarioaprovadorvisible")]
        public virtual bool UsuarioAprovadorVisible { get; set; }

        /// <summary>
        /// The parameterless constructor lets Newtonsoft create an instance and fill it through the
        /// setters, since the class also declares a constructor that takes a request.
        /// </summary>
        public ConsultaRequisicaoTerceiroResult() { }

        /// <summary>
        /// Copies the ten request-level fields. The InfoRequisicaoTerceiro fields (ServicoText,
        /// ValorServico, Fornecedor and so on) stay null. The four flags are set to false
        /// explicitly, which matches their default. A null request throws NullReferenceException.
        /// </summary>
        public ConsultaRequisicaoTerceiroResult(TelaRequisicaoServicoTerceiroRequest request)
        {
            this.Empresa = request.Empresa;
            this.Revenda = request.Revenda;
            this.Usuario = request.Usuario;
            this.Requisicao = request.Requisicao;
            this.NroOs = request.NroOs;
            this.NroLancamento = request.NroLancamento;
            this.ServicoSolicitado = request.ServicoSolicitado;
            this.Valor = request.Valor;
            this.UsuarioSolicitante = request.UsuarioSolicitante;
            this.Servico = request.Servico;
            this.ValorCustoServicoEnabled = false;
            this.ValorServicoEnabled = false;
            this.FornecedorEnabled = false;
            this.UsuarioAprovadorVisible = false;
        }
    }

    public class InfoRequisicaoTerceiro : TelaRequisicaoServicoTerceiroRequest
    {
        [JsonProperty("servicotext")]
        public virtual string ServicoText { get; set; }
        [JsonProperty("usuariosolicitantenome")]
        public virtual string UsuarioSolicitanteNome { get; set; }
        [JsonProperty("valorservico")]
        public virtual decimal? ValorServico { get; set; }
        [JsonProperty("valorcustoservico")]
        public virtual decimal? ValorCustoServico { get; set; }
        /// <summary>
        /// This property shares the key "fornecedor" with ValidaFornecedorRequest.Fornecedor and
        /// has the same int? type.
        /// </summary>
        [JsonProperty("fornecedor")]
        public virtual int? Fornecedor { get; set; }
        [JsonProperty("nomefornecedor")]
        public virtual string NomeFornecedor { get; set; }
        [JsonProperty("usuarioaprovador")]
        public virtual int? UsuarioAprovador { get; set; }
        /// <summary>
        /// The key is spelled "obervacaosolicitante". Newtonsoft ignores case when matching keys
        /// but not spelling, so clients must send exactly this spelling.
        /// </summary>
        [JsonProperty("obervacaosolicitante")]
        public virtual string ObervacaoSolicitante { get; set; }
    }

    public class TelaRequisicaoServicoTerceiroRequest
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("revenda")]
        public virtual int Revenda { get; set; }
        [JsonProperty("usuario")]
        public virtual int Usuario { get; set; }
        [JsonProperty("requisicao")]
        public virtual int? Requisicao { get; set; }
        [JsonProperty("nroos")]
        public virtual int? NroOs { get; set; }
        [JsonProperty("nrolancamento")]
        public virtual int? NroLancamento { get; set; }
        [JsonProperty("servicosolicitado")]
        public virtual string? ServicoSolicitado { get; set; }
        [JsonProperty("valor")]
        public virtual decimal? Valor { get; set; }
        [JsonProperty("usuariosolicitante")]
        public virtual int? UsuarioSolicitante { get; set; }
        [JsonProperty("servico")]
        public virtual int Servico { get; set; }
    }

    public class RetornoControleQualidadeModel
    {
        [JsonProperty("cliente")]
        public virtual string? Cliente { get; set; }
        [JsonProperty("nroos")]
        public virtual int NroOs { get; set; }
        [JsonProperty("dataemissao")]
        public virtual DateTime? DataEmissao { get; set; }
        [JsonProperty("dataentrega")]
        public virtual DateTime? DataEntrega { get; set; }
        [JsonProperty("consultor")]
        public virtual string? Consultor { get; set; }
        [JsonProperty("chassi")]
        public virtual string? Chassi { get; set; }
        [JsonProperty("placa")]
        public virtual string? Placa { get; set; }
        [JsonProperty("anofabricacao")]
        public virtual int AnoFabricacao { get; set; }
        [JsonProperty("anomodelo")]
        public virtual int AnoModelo { get; set; }
        [JsonProperty("modelo")]
        public virtual string? Modelo { get; set; }
        [JsonProperty("total")]
        public virtual double Total { get; set; }
        [JsonProperty("veiculorr")]
        public virtual char VeiculoRR { get; set; }
        [JsonProperty("veiculoatrasado")]
        public virtual char VeiculoAtrasado { get; set; }
        [JsonProperty("veiculonok")]
        public virtual string? VeiculoNOK { get; set; }
        [JsonProperty("veiculoprodutivonok")]
        public virtual char VeiculoProdutivoNOK { get; set; }
    }
}
