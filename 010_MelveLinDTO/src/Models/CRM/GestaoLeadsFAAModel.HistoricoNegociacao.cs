/*
 * Declares data-only classes with no methods. Some carry query results for leads, call history and
 * negotiations; others carry input whose DataAnnotations attributes bound numbers, text lengths
 * and single-letter codes. No class calls another. The only links are nesting (MergulhoGestaoModel
 * and GestaoLeadsFAAResult hold lists of other classes here), inheritance (TotalLigacoesModel
 * extends HistoricoDeLigacoesModel) and lists of adiantamento types from Results.Veiculo. The
 * rules run only when something evaluates the attributes, and Range, StringLength, MaxLength and
 * RegularExpression all accept null, so only [Required] forces a reference member to be present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Pairs a screen name with its rows. InfoTela has no initializer, so it stays null until a
    /// list is assigned.
    /// </summary>
    public class MergulhoGestaoModel
    {
        public string NomeTela { get; set; }
        public List<InfoMergulhoGestaoModel> InfoTela { get; set; }
    }
    public class InfoMergulhoGestaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string Situacao { get; set; }
        public string NomeCliente { get; set; }
        /// <summary>
        /// DtaContato cannot be null and reads as DateTime.MinValue when unset, while
        /// DtaNovoContato may be null when no date is supplied.
        /// </summary>
        public DateTime DtaContato { get; set; }
        public DateTime? DtaNovoContato { get; set; }
        public string UsuarioAbriu { get; set; }
        public string UsuarioEncaminhado { get; set; }
    }
    /// <summary>
    /// Bundles two independent lists. The class creates neither, so each may be null.
    /// </summary>
    public class GestaoLeadsFAAResult
    {
        public List<GestaoLeadsSiteConcessionarioModel> ListaLeadsSiteConcessionario { get; set; }
        public List<ProvidenciasRegistradasLeadsModel> ListaProvidenciasRegistradas { get; set; }
    }
    /// <summary>
    /// One row of counts per Tipo. Nothing here is computed: Aproveitamento and Conversao are
    /// floats stored exactly as set, and no code in the class ties them to the counts.
    /// </summary>
    public class GestaoLeadsSiteConcessionarioModel
    {
        public string Tipo { get; set; }
        public int Total { get; set; }
        public int NaoContatados { get; set; }
        public int Contatados { get; set; }
        public int Comparecidos { get; set; }
        public int Vendas { get; set; }
        public float Aproveitamento { get; set; }
        public float Conversao { get; set; }
    }
    public class ProvidenciasRegistradasLeadsModel
    {
        public string DN { get; set; }
        public string NomeFantasia { get; set; }
        public string Descricao { get; set; }
        public int Total { get; set; }
    }

    /// <summary>
    /// Holds the same five integer counts as GestaoLeadsSiteConcessionarioModel, but without Tipo
    /// or the two float ratios.
    /// </summary>
    public class ConsultaTotalLeads
    {
        public int Total { get; set; }
        public int NaoContatados { get; set; }
        public int Contatados { get; set; }
        public int Comparecidos { get; set; }
        public int Vendas { get; set; }
    }
    /// <summary>
    /// Input for one history entry. The members that may be left unset are those with no attribute
    /// or with only null-tolerant rules.
    /// </summary>
    public class HistoricoFaaModel
    {

        /// <summary>
        /// Required cannot fail on an int, which always holds a value. An unset Empresa is 0, and
        /// it is the Range minimum of 1 that rejects it.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        /// <summary>
        /// 9999999999 does not fit in int, so the Range constructor taking doubles is chosen and
        /// Contato is compared as a double. For example, 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long Contato { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole text, and matching is case-sensitive. So
        /// a value passes only if it is exactly one of the nine listed characters: 'V' passes, 'v'
        /// fails, and null passes.
        /// </summary>
        [RegularExpression("[VOPATR12M]", ErrorMessage = "V -> Veículos" +
            "  O -> Oficina" +
            "  P -> Peças" +
            "  A -> Agenda oficina" +
            "  T -> Venda perdida" +
            "  R -> Revisão realizada" +
            "  1 -> Agenda lembrar" +
            "  2 -> Agenda confirmada" +
            "  M -> Manual")]
        public char? AgendaTipoProv { get; set; }
        /// <summary>
        /// DtaProvidencia has no attribute, so an unset value passes as DateTime.MinValue.
        /// </summary>
        public DateTime DtaProvidencia { get; set; }

        /// <summary>
        /// Not marked Required, yet an unset Usuario is 0 and falls below the minimum of 1, so it
        /// must still be given a value.
        /// </summary>
        [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
        public int Usuario { get; set; }
        public DateTime? DtaNovoContato { get; set; }

        /// <summary>
        /// StringLength counts characters. MinimumLength 0 lets empty text through, so anything
        /// from null up to 2000 characters passes.
        /// </summary>
        [StringLength(2000, MinimumLength = 0)]
        public string DesProvidencia { get; set; }

        [StringLength(20, MinimumLength = 0)]
        public string Situacao { get; set; }

        /// <summary>
        /// Unlike Usuario, Cliente accepts 0, as well as any code up to 99999999.
        /// </summary>
        [Range(0, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int Cliente { get; set; }

        /// <summary>
        /// Same whole-text match as AgendaTipoProv: Origem must be one of the thirteen listed
        /// capital letters, or null.
        /// </summary>
        [RegularExpression("[ACEGMOPRSTVKN]", ErrorMessage = "A -> Mensagem SMS" +
            "  C -> Consórcio" +
            " E -> Entradas" +
            " G -> Seguro" +
            " M -> Manual" +
            " O -> Oficina" +
            " P -> Peças" +
            " R -> Revisão" +
            " S -> Pesquisa Satisfação" +
            "  T -> Telefone" +
            " V -> Veículos" +
            " K -> Atualização de KM" +
            " N -> Retenção")]
        public char? Origem { get; set; }

        [StringLength(30, MinimumLength = 0)]
        public string DesFormaContato { get; set; }

        [StringLength(15, MinimumLength = 0)]
        public string Login { get; set; }

        [StringLength(15, MinimumLength = 0)]
        public string UsuarioEncaminhado { get; set; }

        [StringLength(5, MinimumLength = 0)]
        public string NomeAbrev { get; set; }

        /// <summary>
        /// Only one of these five capital letters, or null, passes.
        /// </summary>
        [RegularExpression("[ABOTV]", ErrorMessage = "A->Administração" +
            "  B->Balcão" +
            "  O->Oficina" +
            "  T->Telemarketing" +
            "  V->Veiculos")]
        public char? Identificacao { get; set; }

        [StringLength(5, MinimumLength = 0)]
        public string DesMotivo { get; set; }

        /// <summary>
        /// MaxLength on a string limits its character count. Chassi accepts up to 17 characters,
        /// including empty text and null.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }
    }
    /// <summary>
    /// Call-history search filter with no validation. Entrada and Saida are separate booleans, so
    /// both, one or neither may be true.
    /// </summary>
    public class FiltroHistoricoDeLigacoesModel
    {
        public int Empresa { get; set; } 
        public int Revenda { get; set; }
        public string Ramais { get; set; }
        /// <summary>
        /// Both dates are nullable, and nothing here requires DataInicial to come before DataFinal.
        /// </summary>
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        public string Nome { get; set; } 
        public string DDD { get; set; }
        public string Telefone { get; set; }
        public bool Entrada { get; set; }
        public bool Saida { get; set; }
    }
    /// <summary>
    /// CodigoCliente is nullable, so it can be left out of the filter.
    /// </summary>
    public class FiltroClienteIdentificadoModel
    {
        public string DDD { get; set; }
        public string NumeroIdentificado { get; set; }
        public string Nome { get; set; }
        public int? CodigoCliente { get; set; }
    }
    /// <summary>
    /// One call record. Data, Duracao and StatusDaLigacao are plain strings, so no date, time or
    /// status format is checked here.
    /// </summary>
    public class HistoricoDeLigacoesModel
    {
        /// <summary>
        /// Accepts 0 to 3 inclusive. A null CentralTelefonica skips the check.
        /// </summary>
        [Range(0, 3, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.")]
        public int? CentralTelefonica { get; set; }

        [MaxLength(150 ,ErrorMessage = "O campo aceita no máximo 150 caracteres.")]
        public string ArquivoGravacao { get; set; }

        /// <summary>
        /// Gravacao is a non-nullable char, so an unset value is '\0'. As text that is one
        /// character, not empty, and the pattern rejects it, so 'S' or 'N' must be set.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo aceita apenas os valores 'S' ou 'N'.")]
        public char Gravacao { get; set; }
       
        /// <summary>
        /// ES has no pattern, so any character or null is accepted.
        /// </summary>
        public char? ES { get; set; }

        /// <summary>
        /// An unset Ramal is 0, which satisfies Required but fails the minimum of 1.
        /// </summary>
        [Required]
        [Range(1, 9999, ErrorMessage = "O campo aceita apenas valores entre 1 e 9999.")]
        public int Ramal { get; set; }

        [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
        public string Numero { get; set; }

        /// <summary>
        /// Null skips this check. The bound exceeds int, so the comparison uses doubles. Unlike
        /// HistoricoFaaModel, 0 is allowed here.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999999.")]
        public long? Contato { get; set; }

        /// <summary>
        /// By default, Required on a string rejects null, empty and whitespace-only text. MaxLength
        /// then caps Nome at 70 characters.
        /// </summary>
        [Required]
        [MaxLength(70, ErrorMessage = "O campo aceita no máximo 70 caracteres.")]
        public string Nome { get; set; }

        public string Data { get; set; }

        public string Duracao { get; set; }

        public string StatusDaLigacao { get; set; }
        
        /// <summary>
        /// ID and OnHook are each limited to 100 characters, and null passes.
        /// </summary>
        [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
        public string ID { get; set; }
        [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
        public string OnHook { get; set; } 

    }
    /// <summary>
    /// Inherits every member and rule of HistoricoDeLigacoesModel and adds those below, so
    /// validating an instance checks both sets.
    /// </summary>
    public class TotalLigacoesModel : HistoricoDeLigacoesModel
    {
        /// <summary>
        /// Here Cliente starts at 1, so an unset or 0 client fails.
        /// </summary>
        [Required]
        [Range(1, 99999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 99999999.")]
        public int Cliente { get; set; }

        /// <summary>
        /// Must be one of eight capital letters, or null. With no ErrorMessage given, the
        /// attribute's default message is used.
        /// </summary>
        [RegularExpression("[NDLAHCIX]")]
        public char? CausaLiberacao { get; set; }

        [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
        public string DispositivoAssociado { get; set; }
        [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
        public string DispositivoAcao { get; set; }

        /// <summary>
        /// FalhasXML holds at most 4 characters.
        /// </summary>
        [MaxLength(4, ErrorMessage = "O campo aceita no máximo 4 caracteres.")]
        public string FalhasXML { get; set; }

        /// <summary>
        /// DataHoraInicial is a nullable DateTime, held separately from the inherited Data text.
        /// </summary>
        public DateTime? DataHoraInicial { get; set; }

        /// <summary>
        /// Empresa and Revenda are declared here, not on the base class, so plain
        /// HistoricoDeLigacoesModel records carry neither.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O campo aceita apenas valores entre 1 e 99.")]
        public int Revenda { get; set; }
    }
    public class ClienteIdentificadoModel
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string MunicipioEntrega { get; set; }
        public string UfEntrega { get; set; }
        public string Chassi { get; set; }
    }
    public class TPessoaModel
    {
        public string Telefone { get; set; }
        public int Cliente { get; set; }
        public string Nome { get; set; }
    }
    /// <summary>
    /// Has no rules. RamalDestino and CentralTelefonica may be null, and unlike
    /// HistoricoDeLigacoesModel, CentralTelefonica has no 0 to 3 bound here.
    /// </summary>
    public class ReproduzirGravacaoClickModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public int? RamalDestino { get; set; }

        public int? CentralTelefonica { get; set; }
             
        public string ArquivoGravacao { get; set; }

    }
    public class MotivosIntegracaoCrmGmModel
    {
        public int CodigoMotivo { get; set; }

        public string DescricaoMotivo { get; set; }

        public string TipoMotivo { get; set; }
    }
    /// <summary>
    /// Only identity members and the three consortium members carry rules. Every amount and rate is
    /// unchecked, so negative values pass, and decimal? amounts may also be null.
    /// </summary>
    public class GerarNegociacaoModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        /// <summary>
        /// Usuario and Cliente accept 0, while Empresa and Revenda start at 1.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int Usuario { get; set; }

        public string Veiculo { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int Cliente { get; set; }

        /// <summary>
        /// The upper bound exceeds int, so Contato is compared as a double. An unset value of 0
        /// fails.
        /// </summary>
        [Required]
        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long Contato { get; set; }

        public int Sequencia { get; set; }

        public int? ClienteProprietario { get; set; }

        public int? ClienteResponsavel { get; set; }
       
        public decimal? ValBase { get; set; }
        
        public bool PropostaSemVeiculo { get; set; }

        public bool PropostaFirmOrder { get; set; }

        public string Modelo { get; set; }

        public decimal? ValEntrada { get; set; }

        public decimal? TotalEntrada { get; set; }

        public decimal? ValTotal { get; set; }

        public decimal? SaldoFinanciar { get; set; }

        public int? Prazo { get; set; }

        public decimal? ValParcelas { get; set; }

        public int? Tipo { get; set; }

        public string Financeira { get; set; }

        public int Departamento { get; set; }

        public int? VendedorUsuario { get; set; }

        public int TipoVenda { get; set; }

        public bool LiberadoCRP { get; set; }

        public string memoObservacao { get; set; }

        public string memoObservacaoInterna { get; set; }

        public string Cor { get; set; }

        public char? Edicao { get; set; }

        public int Categoria { get; set; }

        public int? AnoFab { get; set; }

        public int? AnoMod { get; set; }

        public char? Combustivel { get; set; }

        public decimal? ValFrete { get; set; }

        public decimal? ValSeguro { get; set; }

        public decimal? ValBonus { get; set; }

        public decimal? ValDescontos { get; set; }

        public decimal? Retorno { get; set; }

        /// <summary>
        /// These financing members are non-nullable doubles, so an absent value reads as 0 rather
        /// than null. TaxaFinanc and TaxaRetorno below behave the same way.
        /// </summary>
        public double ValOutrosRetFin { get; set; }

        public double ValComissaoFin { get; set; }

        public double ValRetTacFin { get; set; }

        public double ValPlusFin { get; set; }

        public double ValSeguroFin { get; set; }

        public string TabelaRetorno { get; set; }

        public double TaxaFinanc { get; set; }

        public decimal? Fator { get; set; }

        public string CodTabelaFin { get; set; }

        public int? Codigo { get; set; }

        public double TaxaRetorno { get; set; }

        public int? CondicaoFinanceira { get; set; }

        public bool SolicitaAuotorizacao { get; set; }

        /// <summary>
        /// Its element type is AdiantamentoGerarProposta, while GeraPropostaNegociacaoModel's list
        /// of the same name uses AdiantamentoResult. The list is null unless assigned.
        /// </summary>
        public List<Results.Veiculo.AdiantamentoGerarProposta> DadosModalAdiantamentosRequest { get; set; }

        /// <summary>
        /// The three consortium members are nullable, so null passes. A supplied 0 fails because
        /// each range starts at 1: GrupoConsorcio = 0 fails, 1 passes.
        /// </summary>
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int? GrupoConsorcio { get; set; }
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int? CotaConsorcio { get; set; }
        [Range(1, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int? AdministradoraConsorcio { get; set; }
    }
    /// <summary>
    /// Has no validation attributes. Sequencia, TipoVenda and Categoria are nullable here, whereas
    /// GerarNegociacaoModel declares them as plain int.
    /// </summary>
    public class GeraPropostaNegociacaoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int Cliente { get; set; }

        public int? Sequencia { get; set; }

        public int UsuarioAplicacao { get; set; }

        public string Financeira { get; set; }

        public bool PerguntaPropostaExiste { get; set; }

        public bool PropostaSemVeiculo { get; set; }

        public int? TipoVenda { get; set; }

        public int? AnoFab { get; set; }

        public int? AnoMod { get; set; }

        public string Cor { get; set; }

        public int? Categoria { get; set; }

        public char? Combustivel { get; set; }

        public List<Results.Veiculo.AdiantamentoResult> DadosModalAdiantamentosRequest { get; set; }

    }
    /// <summary>
    /// Carries one advance amount keyed by Empresa, Revenda and Condicao. TipoAdiantamento is a
    /// single char and Valor a decimal, with no rules on either.
    /// </summary>
    public class DadosPreviosAdiantamentos
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Condicao { get; set; }
        public char TipoAdiantamento { get; set; }
        public decimal Valor { get; set; }
    }
    /// <summary>
    /// PropostaVeiReservado and BloqVeiculoNegociacao are chars here but strings in
    /// ParametroVeiculo, and SubTipoContato and TipoContato are int here but long there. Copying
    /// between the two classes therefore needs explicit conversion.
    /// </summary>
    public class CdsParametroVeiculoModel
    {
        public string AreaAtuacao { get; set; }
        public int SubTipoContato { get; set; }
        public int FormaContato { get; set; }
        public int TipoContato { get; set; }
        public int OrigemTrafego { get; set; }
        public char PropostaVeiReservado { get; set; }
        public char BloqVeiculoNegociacao { get; set; }
        public char? DeptoVendedorProposta { get; set; }
        public int? ParObsPadrao { get; set; }
        public int? CondicaoFinanciamento { get; set; }
        public char? CongelarPropostaAbertura { get; set; }

    }
    /// <summary>
    /// These members are whole numbers, while GerarNegociacaoModel holds same-named values as
    /// double. Casting a double to this type drops the fraction: 1.75 becomes 1.
    /// </summary>
    public class DadosNegociacaoModel
    {

        public int? TaxaFinanc { get; set; }

        public int? TaxaRetorno { get; set; }

        public int? ValComissaoFin { get; set; }

        public int? ValOutrosRetFin { get; set; }

        public int? VAlPlusFin { get; set; }

        public int? ValRetTacFin { get; set; }

        public int? ValSeguroFin { get; set; }
    }
    /// <summary>
    /// Reservado is a single char, and DtaFimReserva cannot be null, so an unset value reads as
    /// DateTime.MinValue.
    /// </summary>
    public class ConVeiculoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int RevendaOrigem { get; set; }

        public char Reservado { get; set; }

        public DateTime DtaFimReserva { get; set; }
        
        public string Chassi { get; set; }

        public string Nome { get; set; }

        public int Usuario { get; set; }
        

    }
    public class cdsPropostaModel
    {
        public int Proposta { get; set; }

        public long Contato { get; set; }
    }
    public class ClienteModel
    {
        public int EnderecoMala { get; set; }

        public string MunicipioEntrega { get; set; }

        public string MunicipioCobranca { get; set; }
    }
    /// <summary>
    /// Situacao is a single char, not the string used by InfoMergulhoGestaoModel.
    /// </summary>
    public class cdsPropostaVendedorUsuarioModel
    {
        public string Nome { get; set; }
        public char Situacao { get; set; }
        public int Proposta { get; set; }
    }
    public class FormacaoPropostaModel
    {
        public int Sequencia { get; set; }
        public string IdCredline { get; set; }
    }
    /// <summary>
    /// Contato has no Required, but an unset value of 0 still fails the minimum of 1. Its bound
    /// exceeds int, so the comparison uses doubles.
    /// </summary>
    public class NegociacaoFaaModel
    {
        [Required]
        [Range(1, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int Sequencia { get; set; }

        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        [Range(1, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long Contato { get; set; }

        /// <summary>
        /// DtaFormacao has no rule and reads as DateTime.MinValue when unset.
        /// </summary>
        public DateTime DtaFormacao { get; set; }

        [StringLength(20, MinimumLength = 0)]
        public string Veiculo { get; set; }

        [StringLength(20, MinimumLength = 0)]
        public string Modelo { get; set; }

        [StringLength(100, MinimumLength = 0)]
        public string DesModelo { get; set; }

        [StringLength(15, MinimumLength = 0)]
        public string Login { get; set; }

        [StringLength(70, MinimumLength = 0)]
        public string Nome { get; set; }

        /// <summary>
        /// Both Proposta and Financeira pass when null or 0, since their ranges start at 0.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "O valor deve estar entre 0 e 9999999.")]
        public int? Proposta { get; set; }

        [Range(0, 99999999, ErrorMessage = "O valor deve estar entre 0 e 99999999.")]
        public int? Financeira { get; set; }

        /// <summary>
        /// An unset NroParcelas is 0 and fails the minimum of 1, so a count from 1 to 999 must be
        /// given.
        /// </summary>
        [Range(1, 999, ErrorMessage = "O valor deve estar entre 1 e 999.")]
        public int NroParcelas { get; set; }

        /// <summary>
        /// The three amounts are doubles with no rules, so any value, including a negative one,
        /// passes.
        /// </summary>
        public double ValEntrada { get; set; }
        public double ValParcelas { get; set; }
        public double ValTotal { get; set; }
    }
    /// <summary>
    /// Only Empresa and Revenda are properties. The remaining members are public fields that carry
    /// attributes.
    /// </summary>
    public class ParametroVeiculo
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }
        /// <summary>
        /// TipoTransacaoVenda and TipoTransacaoVendaUsado each hold at most 3 characters.
        /// </summary>
        [MaxLength(3, ErrorMessage = "O campo aceita no máximo 3 caracteres.")]
        public string TipoTransacaoVenda;
        [MaxLength(3, ErrorMessage = "O campo aceita no máximo 3 caracteres.")]
        public string TipoTransacaoVendaUsado;
        [Required]
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public string PropostaVeiReservado;
        [Required]
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public string BloqVeiculoNegociacao;
        [MaxLength(1000, ErrorMessage = "O campo aceita no máximo 1000 caracteres.")]
        public string AreaAtuacao;
        /// <summary>
        /// TipoContato and SubTipoContato are long, and the bound 9999999999 exceeds int, so their
        /// ranges compare as doubles.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "O valor deve estar entre 0 e 9999999999.")]
        public long TipoContato;
        [Required]
        [Range(0, 9999999999, ErrorMessage = "O valor deve estar entre 0 e 9999999999.")]
        public long SubTipoContato;
        [Required]
        [Range(0, 9999, ErrorMessage = "O valor deve estar entre 0 e 9999.")]
        public int FormaContato;
        [Required]
        [Range(0, 9999, ErrorMessage = "O valor deve estar entre 0 e 9999.")]
        public int OrigemTrafego;
        /// <summary>
        /// TempoMaximoReserva allows 0 to 999 inclusive.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "O valor deve estar entre 0 e 999.")]
        public int TempoMaximoReserva;
        [Range(0, 99999, ErrorMessage = "O valor deve estar entre 0 e 99999.")]
        public int? DifAvaliacaoSaida;
        [Range(0, 999, ErrorMessage = "O valor deve estar entre 0 e 999.")]
        public int? CondicaoFinanciamento;
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public char? CongelarValoresProposta;
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public char? UtilizaValPedClienteAval;
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public char? AlterarValAvaliacaoProposta;
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public char? BloqPropostaVeicMaisNovo;
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public char? BloqEnvAprovGerProspec;
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public char? BloqEnvAProvGerListaNegra;
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public char? VincularModeloAcess;
        [Required]
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public string ConcederDescBonus;
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public char? DeptoVendedorProposta;
        [Range(0, 99999999, ErrorMessage = "O valor deve estar entre 0 e 99999999.")]
        public int? CodFinanceiraBancoVW;
        /// <summary>
        /// The bounds are doubles, so a decimal value is converted to double for the comparison.
        /// 99999.99999 passes, 100000 fails and null passes.
        /// </summary>
        [Range(0, 99999.99999, ErrorMessage = "O valor deve estar entre 0 e 99999.99999.")]
        public decimal? PerMinimoAcessorios;
        [Range(0, 99999.99999, ErrorMessage = "O valor deve estar entre 0 e 99999.99999.")]
        public decimal? PerMinimoAcessoriosComissao;
        [Range(0, 999, ErrorMessage = "O valor deve estar entre 0 e 999.")]
        public int? CondPgtoAcessorios;
        [Range(0, 999, ErrorMessage = "O valor deve estar entre 0 e 999.")]
        public int? ObservacaoProposta;
        [Range(0, 999, ErrorMessage = "O valor deve estar entre 0 e 999.")]
        public int? ObservacaoProposta1;
        [Range(0, 999, ErrorMessage = "O valor deve estar entre 0 e 999.")]
        public int? ObservacaoFormacao;
        [MaxLength(50, ErrorMessage = "O campo aceita no máximo 50 caracteres.")]
        public string ChaveFib;
        /// <summary>
        /// DefaultValue only records 'N' as metadata. It does not assign anything, so the field
        /// starts as null until set.
        /// </summary>
        [DefaultValue('N')]
        [RegularExpression("SN", ErrorMessage = "O campo permite apenas os caracteres S ou N.")]
        public char? UsaIntegracaoAvonale;
    }
}
