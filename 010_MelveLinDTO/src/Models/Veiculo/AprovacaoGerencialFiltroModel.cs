/*
 * Filter for management approval of proposals, built from an AprovacaoGerencialPropostaRequest by
 * ConvertRequestToModel. The constructor creates empty SituacaoProposta and TipoVenda lists. The
 * conversion copies the scalar criteria, turns each request flag equal to 83 into a status or
 * sale-type code, and replaces a list that is still empty with null. Because those lists carry
 * DefaultValueHandling.Ignore, a null list is left out of the JSON, so "no status chosen" is sent
 * as an absent field instead of an empty array.
 */
using MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AprovacaoGerencialFiltroModel
    {
        /// <summary>
        /// The lists must exist before ConvertRequestToModel runs, since it calls Add on them
        /// unconditionally.
        /// </summary>
        public AprovacaoGerencialFiltroModel() {  
            SituacaoProposta = new List<string>();
            TipoVenda = new List<string>();
        }

        /// <summary>
        /// Empresa and Revenda are plain ints with no JSON attributes, so they are always written,
        /// even as 0.
        /// </summary>
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        [JsonProperty("Cliente", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [Range(0, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int? Cliente { get; set; }

        [JsonProperty("Usuario", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [Range(0, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int? Usuario { get; set; }

        [Newtonsoft.Json.JsonProperty("Nome", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(70, MinimumLength = 0)]
        public string? Nome { get; set; }

        [Newtonsoft.Json.JsonProperty("Proposta", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [Range(0, 9999999, ErrorMessage = "O valor deve estar entre 1 e 9999999.")]
        public int? Proposta { get; set; }

        [Newtonsoft.Json.JsonProperty("Revendas", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(70, MinimumLength = 0)]
        public string? Revendas { get; set; }

        [Newtonsoft.Json.JsonProperty("NovoUsado", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [RegularExpression("[NUT]", ErrorMessage = "N -> Novo  U -> Usado T -> Todos")]
        public string NovoUsado { get; set; }

        [Newtonsoft.Json.JsonProperty("Veiculo", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(20, MinimumLength = 0)]
        public string? Veiculo { get; set; }

        [Newtonsoft.Json.JsonProperty("Chassi", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(17, MinimumLength = 0)]
        public string? Chassi { get; set; }

        [Newtonsoft.Json.JsonProperty("DtaEmissaoIni", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public DateTime? DtaEmissaoIni { get; set; }

        [Newtonsoft.Json.JsonProperty("DtaEmissaoFin", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public DateTime? DtaEmissaoFin { get; set; }

        [Newtonsoft.Json.JsonProperty("Placa", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(7, MinimumLength = 0)]
        public string? Placa { get; set; }

        /// <summary>
        /// Has no attributes here, unlike the filter in ApGerFiltroModel, so any character is
        /// accepted.
        /// </summary>
        public char? ConsiderarRevenda { get; set; }

        [Newtonsoft.Json.JsonProperty("SituacaoProposta", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(20, MinimumLength = 0)]
        public List<string> SituacaoProposta { get; set; }

        [Newtonsoft.Json.JsonProperty("TipoVenda", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(20, MinimumLength = 0)]
        public List<string> TipoVenda { get; set; }

        /// <summary>
        /// Nullable char, unlike the bool of the same name in ApGerFiltroModel; it is copied
        /// directly from the request.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SomentePropostasDaRevenda", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public char? SomentePropostasDaRevenda { get; set; }

        /// <summary>
        /// Call this once on a freshly constructed instance. On a second call the codes would be
        /// appended again, or Add would be called on a list already set to null.
        /// </summary>
        public void ConvertRequestToModel(AprovacaoGerencialPropostaRequest request)
        {
            this.NovoUsado = request.NovoUsado;
            this.Revenda = request.Revenda;
            this.Revendas = request.Revendas;
            this.Chassi = request.Chassi;
            this.Cliente = request.Cliente;
            this.DtaEmissaoIni = request.DtaEmissaoIni;
            this.DtaEmissaoFin = request.DtaEmissaoFin;
            this.Empresa = request.Empresa;
            this.Nome = request.Nome;
            this.Cliente = request.Cliente;
            this.Proposta = request.Proposta;
            this.Veiculo = request.Veiculo;
            this.Placa = request.Placa;
            // Each status flag is checked separately and the codes go in the fixed order 0, 1, 2,
            // 5, 7, 8, 9. For example, PropostaAberta = 83 and Rejeitada = 83, with the rest
            // different, give ["0", "8"].
            if (request.PropostaAberta == 83) { this.SituacaoProposta.Add("0"); }
            if (request.PropostaPendenteAprovacao == 83) { this.SituacaoProposta.Add("1"); }
            if (request.PropostaAprovadaGerencial == 83) { this.SituacaoProposta.Add("2"); }
            if (request.PropostaAprovadaFinanceiro == 83) { this.SituacaoProposta.Add("5"); }
            if (request.NotaFiscalEmitida == 83) { this.SituacaoProposta.Add("7"); }
            if (request.Rejeitada == 83) { this.SituacaoProposta.Add("8"); }
            if (request.Encerrada == 83) { this.SituacaoProposta.Add("9"); }
            // Sale-type flags follow the same pattern and give F, D and N in that order. If none
            // equals 83, TipoVenda ends up null.
            if (request.TipoVendaFrotista == 83) { this.TipoVenda.Add("F"); }
            if (request.TipoVendaDireta == 83) { this.TipoVenda.Add("D"); }
            if (request.TipoVendaNormal == 83) { this.TipoVenda.Add("N"); }
            // This must come after all the Add calls, so that only a list with no selections
            // becomes null.
            if(this.SituacaoProposta.Count == 0) { this.SituacaoProposta = null; }
            if(this.TipoVenda.Count == 0) {  this.TipoVenda = null; }
            this.ConsiderarRevenda = request.ConsiderarRevenda;
            this.SomentePropostasDaRevenda = request.SomentePropostasDaRevenda;
        }
    }
}
