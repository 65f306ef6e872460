/*
 * Declares Newtonsoft.Json contracts for registering, selecting and removing solicitations. These
 * are a register request with a validated search-mode character, a selection request carrying
 * vehicle and warranty context plus nested service-type and solicitation objects, a removal
 * request, and a response listing ConsultaProblemaModel entries. One more type holds two boolean
 * screen flags. The key "solicitacao" is a string in the register request but a
 * ConsultaProblemaModel object in the selection request.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RegistraSolicitacaoRequestModel
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("revenda")]
        public virtual int Revenda { get; set; }
        /// <summary>
        /// When DataAnnotations validation runs, RegularExpressionAttribute turns the char into a
        /// one-character string and requires the whole string to match. So 'I', 'M' and 'F' pass,
        /// while 'X' or lowercase 'i' fail with the given message. An absent key leaves '\0', which
        /// also fails.
        /// </summary>
        [RegularExpression("[IMF]", ErrorMessage = "Valores possíveis: I -> Início ou M -> Meio ou F -> Fim")]
        [JsonProperty("radprocurarpelo")]
        public virtual char RadProcurarPelo { get; set; }
        [JsonProperty("localizacao")]
        public virtual int? Localizacao { get; set; }
        /// <summary>
        /// Here "solicitacao" is free text, which is unlike the object carried under the same key
        /// in SelecionarSolicitacaoRequestModel.
        /// </summary>
        [JsonProperty("solicitacao")]
        public virtual string? Solicitacao { get; set; }
        [JsonProperty("modelo")]
        public virtual string? Modelo { get; set; }
        [JsonProperty("modeloservico")]
        public virtual string? ModeloServico { get; set; }
        [JsonProperty("reclamacaogwm")]
        public virtual char? ReclamacaoGWM { get; set; }
    }

    /// <summary>
    /// Most fields are non-nullable. An absent "contato", "prazogarantia" or "kit" becomes 0, and
    /// an absent "datavendaveiculo" becomes DateTime.MinValue, not null.
    /// </summary>
    public class SelecionarSolicitacaoRequestModel
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("revenda")]
        public virtual int Revenda { get; set; }
        [JsonProperty("usuario")]
        public virtual int Usuario { get; set; }
        [JsonProperty("contato")]
        public virtual long Contato { get; set; }
        [JsonProperty("prazogarantia")]
        public virtual int PrazoGarantia { get; set; }
        [JsonProperty("localizacao")]
        public virtual int Localizacao { get; set; }
        [JsonProperty("datavendaveiculo")]
        public virtual DateTime DataVendaVeiculo { get; set; }
        [JsonProperty("marca")]
        public virtual string Marca { get; set; }
        [JsonProperty("modelo")]
        public virtual string Modelo { get; set; }
        [JsonProperty("modeloservico")]
        public virtual string ModeloServico { get; set; }
        [JsonProperty("chassi")]
        public virtual string Chassi { get; set; }
        [JsonProperty("placa")]
        public virtual string Placa { get; set; }
        [JsonProperty("perguntarecall")]
        public virtual string PerguntaRecall { get; set; }
        [JsonProperty("autorizarosgarantia")]
        public virtual char? AutorizarOSGarantia { get; set; }
        [JsonProperty("reclamacaoccc")]
        public virtual string ReclamacaoCCC { get; set; }
        [JsonProperty("tiposervicounico")]
        public virtual char? TipoServicoUnico { get; set; }
        [JsonProperty("atualizaritensos")]
        public virtual char? AtualizarItensOs { get; set; }
        [JsonProperty("reclamacaogwm")]
        public virtual char? ReclamacaoGWM { get; set; }
        [JsonProperty("usapoliticapreco")]
        public virtual bool UsaPoliticaPreco { get; set; }
        [JsonProperty("politicaunica")]
        public virtual int? PoliticaUnica { get; set; }
        [JsonProperty("kit")]
        public virtual int Kit { get; set; }
        /// <summary>
        /// The nested objects are null when their keys are absent, so handlers must check them
        /// before reading their members.
        /// </summary>
        [JsonProperty("tiposervico")]
        public virtual SelecionaTipoServicoResponseModel TipoServico { get; set; }
        /// <summary>
        /// The nested solicitation uses the ConsultaProblemaModel shape, the same one listed in
        /// RegistraSolicitacaoResponseModel.
        /// </summary>
        [JsonProperty("solicitacao")]
        public virtual ConsultaProblemaModel Solicitacao { get; set; }
    }

    /// <summary>
    /// The key "contado" is spelled as shown. ConfirmouRemocao is a string rather than a bool, so
    /// its accepted values depend on the code that reads it.
    /// </summary>
    public class RemoverSolicitacaoRequestModel
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("revenda")]
        public virtual int Revenda { get; set; }
        [JsonProperty("nrosolicitacao")]
        public virtual int NroSolicitacao { get; set; }
        [JsonProperty("contado")]
        public virtual long Contado { get; set; }
        [JsonProperty("situacao")]
        public virtual int Situacao { get; set; }
        [JsonProperty("marca")]
        public virtual string Marca { get; set; }
        [JsonProperty("tiposervicoos")]
        public virtual char? TipoServicoOS { get; set; }
        [JsonProperty("codcccreclamacao")]
        public virtual string CodCCCReclamacao { get; set; }
        [JsonProperty("confirmouremocao")]
        public virtual string ConfirmouRemocao { get; set; }
    }

    /// <summary>
    /// The list is null when "listasolicitacoes" is absent. The flag is false in that case.
    /// </summary>
    public class RegistraSolicitacaoResponseModel
    {
        [JsonProperty("btnnovasolicitacaoenable")]
        public virtual bool BtnNovaSolicitacaoEnable { get; set; }
        [JsonProperty("listasolicitacoes")]
        public virtual List<ConsultaProblemaModel> ListaSolicitacoes { get; set; }
    }

    /// <summary>
    /// All three ints are non-nullable and become 0 when absent. Only Solicitacao can be null.
    /// </summary>
    public class ConsultaProblemaModel
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("nro")]
        public virtual int Nro { get; set; }
        [JsonProperty("solicitacao")]
        public virtual string Solicitacao { get; set; }
        [JsonProperty("kit")]
        public virtual int Kit { get; set; }
    }

    /// <summary>
    /// Both flags are false unless the payload sets them.
    /// </summary>
    public class RegistraSolicitacaoInicializaTelaModel
    {
        [JsonProperty("usuariopermissao96")]
        public virtual bool UsuarioPermissao96 { get; set; }
        [JsonProperty("colcodcccexibir")]
        public virtual bool ColCodCCCExibir { get; set; }
    }
}
