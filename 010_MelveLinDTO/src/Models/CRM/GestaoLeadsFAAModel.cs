/*
 * Carries CRM lead data with no behaviour: GestaoLeadsModel is one flat lead record, and
 * RequestGestaoLeadsModel and GestaoLeadsFAARequest hold query filters for Empresa and Revenda.
 * Constraints are stated only as DataAnnotations attributes, so they take effect only when a
 * validator or model binder checks the object.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.CRM
{
    public class GestaoLeadsModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// MaxLength reports a too-long string as invalid but never truncates it; here the limit is
        /// 2000 characters for DesContato.
        /// </summary>
        [MaxLength(2000)]
        public string DesContato { get; set; }
        public int? Ddd1 { get; set; }
        public int? Ddd2 { get; set; }
        public int? Ddd3 { get; set; }
        /// <summary>
        /// Phone numbers are kept as double? next to the separate Ddd1 to Ddd3 codes, each pair
        /// matched by its trailing digit.
        /// </summary>
        public double? Telefone1 { get; set; }
        public double? Telefone2 { get; set; }
        public double? Telefone3 { get; set; }
        [MaxLength(17)]
        public string Chassi { get; set; }
        [MaxLength(7)]
        public string Placa { get; set; }
        public string TipoCliente { get; set; }
        public string PreAnalise { get; set; }
        public char? ClienteIndicouVendedor { get; set; }
        public char? SituacaoContato { get; set; }
        public int? TipoRevisaoServico { get; set; }
        public string DesRevisaoServico { get; set; }
        //######--- Field PPVEICULO.PVC_CLIENTE. ---######
        public long Cliente { get; set; }
        public double QtdDias { get; set; }
        /// <summary>
        /// DataContato, ProximoContato and DataIntencaoAgendamento are non-nullable, so an unset
        /// one reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DataContato { get; set; }
        public char AtivoPassivo { get; set; }
        [MaxLength(30)]
        public string DesOrigemTrafego { get; set; }
        public string DesSubTipo { get; set; }
        public string AtivoReceptivo { get; set; }
        public DateTime ProximoContato { get; set; }
        public char? Origem { get; set; }
        public int Possibilidade { get; set; }
        public string ModeloInteresse { get; set; }
        public string Origem2 { get; set; }
        public int UsuarioEncaminhado { get; set; }
        public long Contato { get; set; }
        public string UsuarioAbriu { get; set; }
        public string PrimeiroEncaminhado { get; set; }
        //######--- "Busca Dados do Login" ---######
        [MaxLength(15)]
        public string Login { get; set; }
        [MaxLength(40)]
        public string Nome { get; set; }
        //######--- "Busca Dados do Contato" ---######
        public int? DiaAniver { get; set; }
        public int? MesAniver { get; set; }
        [MaxLength(3)]
        public string Aniversariante { get; set; }
        [MaxLength(3)]
        public string Frotista { get; set; }
        [MaxLength(3)]
        public string Campanha { get; set; }
        [MaxLength(3)]
        public string Procon { get; set; }
        /// <summary>
        /// IiStatus is a non-nullable char, so an unset value holds the null character rather than
        /// null.
        /// </summary>
        public char IiStatus { get; set; }
        public int Providencias { get; set; }
        [MaxLength(30)]
        public string DesFormaContato { get; set; }
        public string InteCliente { get; set; }
        public string OrigemLead { get; set; }
        public string Mensagem { get; set; }
        public DateTime DataIntencaoAgendamento { get; set; }
        public string PreferenciaContato { get; set; }
        public string Showroom { get; set; }
        public string LeadLANRERIA { get; set; }
    }

    public class RequestGestaoLeadsModel
    {
        [Required]
        public int Revenda { get; set; }
        public string FiltroRevendas { get; set; }
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Both DataProcessamento and LeadIdGm are optional; only Revenda and Empresa are marked
        /// [Required].
        /// </summary>
        public DateTime? DataProcessamento { get; set; }
        public string LeadIdGm { get; set; }
    }

    public class GestaoLeadsFAARequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string RevendaSelecionada { get; set; }
        public string GerenteVendas { get; set; }
        public string VendedoresSelecionados { get; set; }
        public int? Ano { get; set; }
        public int? Mes { get; set; }

        /// <summary>
        /// DataInicial and DataFinal are nullable, and no attribute checks their order or ties them
        /// to Ano, Mes or TipoFiltro.
        /// </summary>
        public DateTime? DataInicial { get; set; }

        public DateTime? DataFinal { get; set; }
        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so only 'S' or 'N' pass; a null
        /// Novos counts as valid, which leaves the flag optional.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? Novos { get; set; }
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? Usados { get; set; }
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? Corporativo { get; set; }
        /// <summary>
        /// [Required] cannot fail on a non-nullable char; an unset TipoFiltro holds the null
        /// character, which the [MP] pattern rejects, so only 'M' or 'P' get through.
        /// </summary>
        [Required]
        [RegularExpression("[MP]", ErrorMessage = "M -> Mensal  P -> Período")]
        public char TipoFiltro { get; set; }
    }
}
