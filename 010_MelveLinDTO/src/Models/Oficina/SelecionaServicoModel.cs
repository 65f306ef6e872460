/*
 * Declares Newtonsoft.Json contracts for service selection. These are a search-mode setting, a
 * request carrying context values and the currently selected parts and services, a set of eleven
 * string fields, and a result holding an alert message and a flag. The selection lists use the
 * same JSON keys as the models in ServicosModel.cs, so the same list payload fits either request.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Holds a single string under "procurarpor".
    /// </summary>
    public class RetornoTipoDePesquisaConfig
    {
        [JsonProperty("procurarpor")]
        public virtual string ProcurarPor { get; set; }
    }

    public class SelecionaServicoRequest
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("revenda")]
        public virtual int Revenda { get; set; }
        [JsonProperty("usuario")]
        public virtual int Usuario { get; set; }
        [JsonProperty("validavalorcamento")]
        public virtual bool ValidaValOrcamento { get; set; }
        [JsonProperty("alteraservico")]
        public virtual bool AlteraServico { get; set; }
        [JsonProperty("contato")]
        public virtual long? Contato { get; set; }
        [JsonProperty("kit")]
        public virtual int? Kit { get; set; }
        /// <summary>
        /// The hourly and status values are nullable doubles, so a client can omit them and leave
        /// them null.
        /// </summary>
        [JsonProperty("valhoraservico")]
        public virtual double? ValHoraServico { get; set; }
        [JsonProperty("valorsituacao")]
        public virtual double? ValorSituacao { get; set; }
        [JsonProperty("valhoraservicogarantia")]
        public virtual double? ValHoraServicoGarantia { get; set; }
        [JsonProperty("solicitacao")]
        public virtual int? Solicitacao { get; set; }
        [JsonProperty("nroos")]
        public virtual int? NroOs { get; set; }
        [JsonProperty("revendaoficina")]
        public virtual int? RevendaOficina { get; set; }
        [JsonProperty("loglancamento")]
        public virtual bool LogLancamento { get; set; }
        /// <summary>
        /// The enum is non-nullable. When the key is absent, Newtonsoft leaves it at its zero value
        /// rather than null.
        /// </summary>
        [JsonProperty("codigoorigem")]
        [Required]
        public virtual SelecionaServicoTelaEnum CodigoOrigem { get; set; }
        /// <summary>
        /// The C# name PecasSelecionadas maps to "itensselecionados". The list stays null, not
        /// empty, when the key is absent.
        /// </summary>
        [JsonProperty("itensselecionados")]
        public virtual List<PecaSelecionadaModel> PecasSelecionadas { get; set; }
        /// <summary>
        /// This list is null when "servicosselecionados" is missing. A handler iterating it must
        /// handle that case.
        /// </summary>
        [JsonProperty("servicosselecionados")]
        public virtual List<ServicoSelecionadoModel> ServicosSelecionados { get; set; }
    }

    /// <summary>
    /// Every one of the eleven properties is a string keyed by a lowercase "campo..." name, with no
    /// type checking of the text they hold.
    /// </summary>
    public class VariaveisDinamicasSelServico
    {
        [JsonProperty("camposervico")]
        public virtual string CampoServico { get; set; }
        [JsonProperty("campoquantidadehora")]
        public virtual string CampoQuantidadeHora { get; set; }
        [JsonProperty("campounidadetempo")]
        public virtual string CampoUnidadeTempo { get; set; }
        [JsonProperty("campoprecoservico")]
        public virtual string CampoPrecoServico { get; set; }
        [JsonProperty("campoitemestoque")]
        public virtual string CampoItemEstoque { get; set; }
        [JsonProperty("campoquantidade")]
        public virtual string CampoQuantidade { get; set; }
        [JsonProperty("campoprecopeca")]
        public virtual string CampoPrecoPeca { get; set; }
        [JsonProperty("camposituacao")]
        public virtual string CampoSituacao { get; set; }
        [JsonProperty("campomecanico")]
        public virtual string CampoMecanico { get; set; }
        [JsonProperty("campodescricao")]
        public virtual string CampoDescricao { get; set; }
        [JsonProperty("campomaodeobra")]
        public virtual string CampoMaoDeObra { get; set; }
    }

    /// <summary>
    /// Pairs an alert text with a boolean. The boolean is false when the key is absent.
    /// </summary>
    public class SelecionaServicoResult
    {
        [JsonProperty("mensagemalerta")]
        public virtual string MensagemAlerta { get; set; }
        [JsonProperty("btncancelarclick")]
        public virtual bool BtnCancelarClick { get; set; }
    }
}
