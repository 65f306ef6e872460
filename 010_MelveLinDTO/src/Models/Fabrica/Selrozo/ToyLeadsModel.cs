/*
 * Models leads read from an external REST source and stored locally. ToyLeadsEntradaModel is the
 * response envelope whose leads list holds ToyLeadsRestApiModel records. ToyLeadsDatabaseInitModel
 * turns one such record, plus integration parameters and a processing time, into a
 * ToyLeadsDatabaseModel row, passing each string through Truncate with its column limit.
 * ToyLeadsModel extends that row with descriptive and enable fields, and smaller shapes carry form
 * updates, processing batches and a model filter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Text.RegularExpressions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyLeadsEntradaModel;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// Links a stored lead, identified by Empresa, Revenda and LeadId, to a NumeroDaFicha.
    /// RevendaFicha is optional.
    /// </summary>
    public class ToyLeadsUpdateModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int LeadId { get; set; }
        public int NumeroDaFicha { get; set; }
        public int? RevendaFicha { get; set; }
    }

    public class ToyLeadsModel : ToyLeadsDatabaseModel
    {
        [MaxLength(20)]
        public string? Modelo { get; set; }
        public int? Familia { get; set; }
        [MaxLength(100)]
        public string? DesModelo { get; set; }
        [MaxLength(40)]
        public string? DesCorExterna { get; set; }
        [MaxLength(40)]
        public string? DesCorInterna { get; set; }
        [MaxLength(30)]
        public string? DesFormaContato { get; set; }
        [MaxLength(30)]
        public string? DesOrigemTrafego { get; set; }
        public int? TempoSolicitacao { get; set; }
        public bool? NomeEnable { get; set; }
        public bool? ModeloEnable { get; set; }
        public bool? CorExternaEnable { get; set; }
        public bool? CorInternaEnable { get; set; }
        public bool? VendedorEncaminhadoEnable { get; set; }
        public int? VendedorEncaminhado { get; set; }
        public string? Filial { get; set; }
        public string? Status { get; set; }
    }
    public class ToyLeadsDatabaseInitModel : ToyLeadsDatabaseModel
    {
        /// <summary>
        /// Builds a row from one API lead. Empresa and Revenda come from the parameters rather than
        /// the lead. A null city, name or email throws when ToUpper is called, and a null
        /// insert_date throws in DateTime.Parse, so callers must pass these fields filled.
        /// </summary>
        public ToyLeadsDatabaseInitModel(ToyLeadsRestApiModel lead, ToyParametroLeadsModel parametrosIntegracao, DateTime dataProcessamento)
        {
            this.Empresa = parametrosIntegracao.Empresa;
            this.Revenda = parametrosIntegracao.Revenda;

            int intValue = 0;
            // A missing or non-numeric lead_id becomes 0 instead of failing.
            if (int.TryParse(lead.lead_id, out intValue))
                this.LeadId = intValue;
            else
                this.LeadId = 0;

            // Parses with en-US rules, so a slash date is read month first: "03/04" is March 4. An
            // unparsable value throws FormatException.
            this.DataInsercao = DateTime.Parse(lead.insert_date, new CultureInfo("en-US"));
            // Each Truncate call uses the MaxLength of its target property, for example 21 for
            // ModeloKatashiki and 20 for ModeloSufixo.
            this.ModeloKatashiki = lead.katashiki_code.Truncate(21);
            this.ModeloSufixo = lead.suffix_code.Truncate(20);

            // Unlike lead_id, a prod_year that does not parse becomes null rather than 0.
            if (int.TryParse(lead.prod_year, out intValue))
                this.AnoModelo = intValue;
            else
                this.AnoModelo = null;

            this.CorInterna = lead.car_inside_color.Truncate(10);
            this.CorExterna = lead.car_external_color.Truncate(10);
            this.Estado = lead.state;
            this.Cidade = lead.city.ToUpper().Truncate(50);
            this.Concessionaria = lead.concessionaire_of_interest.Truncate(100);
            // Upper-cases the name, strips special characters, then trims before Truncate, so
            // leading or trailing spaces never use up the 100-character limit.
            this.Nome = CNPUtils.RemoverCarateresEspeciais(lead.name.ToUpper()).Trim().Truncate(100);
            this.Email = lead.email.ToUpper().Truncate(70);

            // Keeps digits only, so "(12) 3456-7890" becomes "1234567890".
            string numeroTelefone = RegexExtensions.Replace(lead.telephone, "[^0-9]", "", RegexOptions.None, null);
            // When more than 11 digits remain, only the last 11 are kept, which matches the
            // MaxLength(11) of Telefone. A 13-digit string loses its first two digits.
            if (!string.IsNullOrEmpty(numeroTelefone) && numeroTelefone.Length > 11)
            {
                numeroTelefone = numeroTelefone.Substring(numeroTelefone.Length - 11);
            }
            this.Telefone = numeroTelefone;
            this.CarroUsadoComoFormaDePagamento = lead.used_car_as_payment;
            // Comentarios is cleaned of special characters but, unlike Nome, is neither
            // upper-cased nor trimmed.
            this.Comentarios = CNPUtils.RemoverCarateresEspeciais(lead.comments).Truncate(500);

            this.ClienteSelrozo = lead.selrozo_client;

            // These four fields are set to null explicitly, while DataInclusaoDms takes the
            // processing time passed in by the caller.
            this.FormaContato = null;
            this.OrigemTrafego = null;
            this.DataInclusaoDms = dataProcessamento;
            this.ContatoGerado = null;
            this.NumeroDaFicha = null;
        }
    }

    /// <summary>
    /// Stored lead row. Its MaxLength values are the limits that the init constructor passes to
    /// Truncate, apart from Estado, which is copied as is.
    /// </summary>
    public class ToyLeadsDatabaseModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int LeadId { get; set; }

        /// <summary>
        /// NewLeadId, up to 22 characters, is not filled by the init constructor; only the integer
        /// LeadId is.
        /// </summary>
        [MaxLength(22)]
        public string? NewLeadId { get; set; }

        public DateTime? DataInsercao { get; set; }

        [MaxLength(21)]
        public string? ModeloKatashiki { get; set; }

        [MaxLength(20)]
        public string? ModeloSufixo { get; set; }
        public int? AnoModelo { get; set; }

        [MaxLength(10)]
        public string? CorInterna { get; set; }

        [MaxLength(10)]
        public string? CorExterna { get; set; }

        [MaxLength(2)]
        public string? Estado { get; set; }

        [MaxLength(50)]
        public string? Cidade { get; set; }

        [MaxLength(100)]
        public string? Concessionaria { get; set; }

        [MaxLength(100)]
        public string? Nome { get; set; }

        [MaxLength(70)]
        public string? Email { get; set; }
        [MaxLength(11)]
        public string? Telefone { get; set; }

        public string? CarroUsadoComoFormaDePagamento { get; set; }

        [MaxLength(500)]
        public string? Comentarios { get; set; }

        /// <summary>
        /// RegularExpression matches the whole string, so only "S" or "N" passes. A null value
        /// passes because validation skips null.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression(@"[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        public string? ClienteSelrozo { get; set; }

        public int? FormaContato { get; set; } = null;

        public int? OrigemTrafego { get; set; } = null;

        public DateTime? DataInclusaoDms { get; set; }

        [MaxLength(1)]
        [RegularExpression(@"[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        public string? ContatoGerado { get; set; }

        public int? NumeroDaFicha { get; set; }
    }

    /// <summary>
    /// Carries the parsed envelope together with two optional error messages.
    /// </summary>
    public class ResultToyLeadsEntradaModel
    {
        public ToyLeadsEntradaModel? Leads { get; set; }
        public string? MensagemErro { get; set; }
        public string? MensagemErroRetorno { get; set; }
    }

    /// <summary>
    /// Response envelope: success and error describe the call, and leads may be null.
    /// </summary>
    public class ToyLeadsEntradaModel
    {
        public bool success { get; set; }
        public string? dn { get; set; }
        public string? lead_id { get; set; }
        public string? error { get; set; }
        public List<ToyLeadsRestApiModel>? leads { get; set; }
    }

    /// <summary>
    /// Every field arrives as a string, including the date and the year, which the init constructor
    /// parses.
    /// </summary>
    public class ToyLeadsRestApiModel
    {
        public string lead_id { get; set; }
        public string insert_date { get; set; }
        public string katashiki_code { get; set; }
        public string suffix_code { get; set; }
        public string prod_year { get; set; }
        public string car_inside_color { get; set; }
        public string car_external_color { get; set; }
        public string state { get; set; }
        public string city { get; set; }
        public string concessionaire_of_interest { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string telephone { get; set; }
        public string used_car_as_payment { get; set; }
        public string comments { get; set; }
        public string selrozo_client { get; set; }
        public string? contact_form { get; set; }
        public string? attracting_media { get; set; }
    }

    /// <summary>
    /// Batch input that names a Usuario and a list of ToyLeadsModel entries for one Empresa and
    /// Revenda.
    /// </summary>
    public class FiltrosProcessarToyLeadsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public List<ToyLeadsModel> Leads { get; set; }
    }

    /// <summary>
    /// Revenda is nullable here, unlike Empresa.
    /// </summary>
    public class FiltroSelecionaModelo
    {
        public int Empresa { get; set; }
        public int? Revenda { get; set; }
    }
}
