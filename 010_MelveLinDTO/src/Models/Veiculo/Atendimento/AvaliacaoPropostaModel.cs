/*
 * Data-transfer shapes for the vehicle sales attendance area. Request objects carry company
 * (Empresa), dealership (Revenda) and user codes used to filter or act on proposals, and result
 * objects return proposal, vehicle, checklist and customer-contact data. Validation rests on
 * System.ComponentModel.DataAnnotations attributes, which take effect only when model binding or a
 * validator runs over the object. The classes hold no logic beyond one pair of constructors.
 * Several types nest others: the checklist request holds questions that hold options, and the
 * additional-data result holds lists of optionals, accessories and payments.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;

namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    public class AprovacaoFinanceiraPropostasModel
    {        
    }

    /// <summary>
    /// Identifies a single proposal by four keys. Every property is a non-nullable int, so Required
    /// can never fail here: an omitted key arrives as 0 and passes validation rather than raising
    /// an error.
    /// </summary>
    public class ConsultaUnicaAprovacaoFinanceiraPropostaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public int Proposta { get; set; }
    }

    /// <summary>
    /// Filter for the financial-approval proposal search. Apart from the three keys in the region,
    /// every member is nullable or a reference type, so null means that criterion was not supplied
    /// and no attribute forces any of them.
    /// </summary>
    public class AprovacaoFinanceiraPropostasRequest
    {
        #region Requeridas
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        #endregion

        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
        public int? Proposta { get; set; }
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
        public DateTime? DataEmissaoInicial { get; set; }
        public DateTime? DataEmissaoFinal { get; set; }
        public int? Vendedor { get; set; }
        /// <summary>
        /// RevendaSelecionadas and DepartamentoSelecionados are single strings rather than lists,
        /// so their format is agreed between the code that fills them and the code that reads them.
        /// </summary>
        public string RevendaSelecionadas { get; set; }
        public string DepartamentoSelecionados { get; set; }
        public int? NovoUsado { get; set; }
        public int? ConsiderarRevenda { get; set; }

        /// <summary>
        /// Each Credito flag is a nullable char, so a caller can leave any of them unset (null). No
        /// attribute limits which characters they accept.
        /// </summary>
        public char? CreditoAprovado { get; set; }
        public char? CreditoRejeitado { get; set; }

        public char? CreditoNaoAvaliado { get; set; }

        public char? CreditoNotaEmitida { get; set; }

        public char? CreditoCancelada { get; set; }
    }

    /// <summary>
    /// Result holding two strings with no validation, so either may come back null.
    /// </summary>
    public class MontaStringParametrosResult
    {
        public string StringParametros { get; set; }

        public string SituacaoParametros { get; set; }
    }

    /// <summary>
    /// One row of the financial-approval query, combining proposal keys, approval dates and flags,
    /// money values, vehicle descriptors and customer credit data. Each Range mirrors a digit
    /// count: Empresa 0..999999, Revenda 0..99, Proposta and Vendedor 0..9999999. Every lower bound
    /// is 0, so negative values fail.
    /// </summary>
    public class ConsultaAprovacaoFinanceiraPropostaModel
    {
        /// <summary>
        /// Sequencia has no attributes, so validation accepts any int, including 0.
        /// </summary>
        public int Sequencia { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Proposta { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Vendedor { get; set; }
        public int? NegociacaoFinal { get; set; }
        public int? EmpresaVeiculo { get; set; }
        [MaxLength(20)]
        public string Veiculo { get; set; }
        /// <summary>
        /// The upper bound 9999999999 is too large for an int, so the literal is a long and the
        /// attribute binds to its double overload. A Contato of 9999999999 passes and one of
        /// 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        [Required]
        public DateTime DtaEmissao { get; set; }
        /// <summary>
        /// Situacao is a non-nullable char, so Required cannot fail on it; an unset value is '\0'.
        /// </summary>
        [Required]
        public char Situacao { get; set; }
        public DateTime? DtaAprovacaoGerente { get; set; }
        public DateTime? DtaAprovacaoFinanceiro { get; set; }
        /// <summary>
        /// MaxLength counts characters and lets null through, so ObservacaoInterna may be null or
        /// up to 3000 characters.
        /// </summary>
        [MaxLength(3000)]
        public string ObservacaoInterna { get; set; }
        public int? ClienteProprietario { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Departamento { get; set; }
        [MaxLength(10)]
        public string Pacote { get; set; }
        public string Observacao { get; set; }
        public string Catalogo { get; set; }
        public int? UsuFinanciamento { get; set; }
        /// <summary>
        /// AprFinanciamento, AprGerencial and AprFinanceira are nullable, so a row can carry no
        /// value in each of them instead of a default character.
        /// </summary>
        public char? AprFinanciamento { get; set; }
        public char? AprGerencial { get; set; }
        public char? AprFinanceira { get; set; }
        public char? Status { get; set; }
        public char? AceiteCliente { get; set; }
        /// <summary>
        /// Amounts are decimal?, so an absent value stays null rather than 0. C# lifted arithmetic
        /// then yields null, so 100 + null is null, not 100. Code that totals these fields has to
        /// treat null explicitly.
        /// </summary>
        public decimal? ValVeiculo { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValEncargosFinanceiros { get; set; }
        public decimal? ValIpi { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? ValBonus { get; set; }
        public decimal? IcmsDesonerado { get; set; }
        public decimal? ValFinanciado { get; set; }
        public decimal? ValParcelas { get; set; }
        public int? QtdParcelas { get; set; }
        public char? Alienacao { get; set; }
        public decimal? ValorSubstTribut { get; set; }
        public char? TipoVenda { get; set; }
        public decimal? ValDescontoIrrf { get; set; }
        public decimal? ValPisSubstTributaria { get; set; }
        public decimal? ValCofinsSubstTributa { get; set; }
        public decimal? ValCsll { get; set; }
        public string LoginUsuFinanciamento { get; set; }
        public string NomeVendedor { get; set; }
        public string VendedorUsuario { get; set; }
        public string Modelo { get; set; }
        public string Cor { get; set; }
        /// <summary>
        /// Categoria is non-nullable while most neighbouring fields are nullable, so a row without
        /// a category shows 0.
        /// </summary>
        public int Categoria { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        public string Combustivel { get; set; }
        public char? NovoUsado { get; set; }
        public string Origem { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string DesModelo { get; set; }
        public string DesCor { get; set; }
        public string DesCategoria { get; set; }
        public string DesSituacao { get; set; }
        public string DesCombustivel { get; set; }        
        public int? Financeira { get; set; }
        public string NomeFinanceira { get; set; }
        public int? ClienteContato { get; set; }
        public int? Cliente { get; set; }
        public char? Ag { get; set; }
        public char? Af { get; set; }
        public string NomeCliente { get; set; }
        public int? DDDTelefone { get; set; }
        public Int64? Telefone { get; set; }
        public int? Ramal { get; set; }
        public Int64? Celular { get; set; }
        public decimal? LimiteCredito { get; set; }
        public decimal? CreditoDisponivel { get; set; }
        public string DesBloqueio { get; set; }
        public string DesConceito { get; set; }
        public string DesSituacaoCredito { get; set; } 
    }

    /// <summary>
    /// One optional item of a vehicle model. Required rejects null, empty or whitespace strings,
    /// and MaxLength rejects over-long ones; a 7-character OpcionalPub fails its limit of 6.
    /// </summary>
    public class DadosOpcionaisModel
    {        
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Opcional { get; set; }
        [Required]
        [MaxLength(6)]
        public string OpcionalPub { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesOpcional { get; set; }
        public decimal? ValOpcional { get; set; }
    }

    /// <summary>
    /// Keys for loading a proposal's additional data. Negociacao, Origem and Chassi carry no
    /// Required, so each may be null.
    /// </summary>
    public class ConsultaDadosAdicionaisRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Proposta { get; set; }
        public int? Negociacao { get; set; }
        public string Origem { get; set; }
        public string Chassi { get; set; }
    }

    /// <summary>
    /// Totals and detail lists for a proposal. The three lists have no initializer, so they are
    /// null until the producer assigns them. BtnAprovarFinanciamento defaults to false.
    /// </summary>
    public class ConsultaDadosAdicionaisResult
    {
        public decimal Entrada { get; set; }
        public decimal Opcionais { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Acessorios { get; set; }
        public decimal Total { get; set; }
        public bool BtnAprovarFinanciamento { get; set; }
        public List<DadosOpcionaisModel> ListaOpcionais { get; set; }
        public List<AcessoriosAprovGerencialModel> ListaAcessorios { get; set; }
        public List<PagamentoFinanceiraPropostaModel> ListaPagamentos { get; set; }
    }

    /// <summary>
    /// Inherits the shared fields of InfoRevendaModel and adds the proposals handled in one
    /// request. No attribute rejects a null or empty ListaPropostas.
    /// </summary>
    public class AprovacaoPropostaFinanceiraRequest :  InfoRevendaModel
    {
        public List<PropostaRequest> ListaPropostas { get; set; }
    }

    /// <summary>
    /// Proposal summary with no validation. DtaEmissao is non-nullable, so an omitted date becomes
    /// DateTime.MinValue. Situacao is a string here, unlike the char on the query row.
    /// </summary>
    public class PropostaRequest
    {
        public int Proposta { get; set; }
        public string DescModelo { get; set; }
        public string NomeCliente { get; set; }
        public string Veiculo { get; set; }
        public string Vendedor { get; set; }
        public DateTime DtaEmissao { get; set; }
        public string Situacao { get; set; }        
    }

    /// <summary>
    /// All five members are Required, but for the ints this never fails. Veiculo is therefore the
    /// only member validation can reject, when it is null, empty or whitespace.
    /// </summary>
    public class ImprimeChecklistRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Proposta { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public string Veiculo { get; set; }        
    }

    /// <summary>
    /// Unlike ImprimeChecklistRequest, Veiculo carries no Required here and may be null.
    /// </summary>
    public class CheckListInfoRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string Veiculo { get; set; }        
    }

    public class CheckListInfoResult
    {
        public long Questionario { get; set; }
        public long Resposta { get; set; }
        public string CheckListColor { get; set; }
        public string CheckListCaption { get; set; }
    }

    /// <summary>
    /// Checklist header plus its question tree. ListaPerguntas holds PerguntaModel items, and each
    /// of those holds OpcoesModel options, so a full checklist is three levels deep. No attribute
    /// enforces non-empty lists at either level.
    /// </summary>
    public class CheckListPropostaRequest : InfoRevendaModel
    {
        public int Proposta { get; set; }
        public string Cliente { get; set; }
        public string Veiculo { get; set; }
        public DateTime DataProposta { get; set; }
        public string Marca { get; set; }
        public string AnoModelo { get; set; }
        public string Chassi { get; set; }
        public int? Depto { get; set; }
        public string Modelo { get; set; }
        public string Cor { get; set; }
        public string Placa { get; set; }
        public string Renavam { get; set; }
        public string DesCheckList { get; set; }
        public List<PerguntaModel> ListaPerguntas { get; set; }
    }
    public class PerguntaModel
    {        
        public long IdPergunta { get; set; }
        public string PerguntaDescricao { get; set; }
        public List<OpcoesModel> Opcoes { get; set; }
    }
    public class OpcoesModel
    {
        public long Id { get; set; }
        /// <summary>
        /// CheckBox is nullable, so an option can be true, false or null. CheckBoxAtivo is a plain
        /// bool that defaults to false.
        /// </summary>
        public bool? CheckBox { get; set; }
        public bool CheckBoxAtivo { get; set; }
        public string Descricao { get; set; }
        public string Resposta { get; set; }
    }

    /// <summary>
    /// Wraps FatClienteDadosContatoModel with the company, dealership and user keys that go with
    /// it. There are no attributes, so DadosCliente may be null.
    /// </summary>
    public class AtendimentoAtualizaClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public FatClienteDadosContatoModel DadosCliente { get; set; }
    }

    public class LiberaAtendimentoClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string RazaoSocial { get; set; }
        public int VendedorUsuario { get; set; }
        public string NomeUsuario { get; set; }
        public int Cliente { get; set; }
        public int DepartamentoUsuario { get; set; }

        /// <summary>
        /// The parameterless constructor lets serializers and model binders create the object
        /// before filling its properties.
        /// </summary>
        public LiberaAtendimentoClienteModel()
        {}

        /// <summary>
        /// Sets five of the seven properties. RazaoSocial and NomeUsuario stay null until they are
        /// assigned separately.
        /// </summary>
        public LiberaAtendimentoClienteModel(int empresa, int revenda, int vendedorUsuario, int cliente, int departamentoUsuario)
        {
            Empresa = empresa;
            Revenda = revenda;
            VendedorUsuario = vendedorUsuario;
            Cliente = cliente;
            DepartamentoUsuario = departamentoUsuario;
        }
    }    
    public class NovoContatoAtendimentoVeiculoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Cliente { get; set; }
    }

    public class RetornoAtendimentoClienteModel
    {
        public string Rota { get; set; }
    }

    /// <summary>
    /// Returns the codes of the contact and customer, the customer name and a bool flag that
    /// defaults to false.
    /// </summary>
    public class RetornoInclusaoContatoAtendimentoModel
    {
        public int CodContato { get; set; }
        public int CodCliente { get; set; }
        public string NomeCliente  { get; set; }
        public bool AbrirTelaRespondeQuestionario { get; set; }
    }

    /// <summary>
    /// Flat set of values with no validation attributes. DadosCampanhaAtualizacao has no
    /// initializer and stays null until it is assigned.
    /// </summary>
    public class ValidacaoAtendimentoClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public int Usuario { get; set; }
        public string LoginUsuario { get; set; }
        public string FormaAtendimento { get; set; }
        public int BloqueioCredito { get; set; }
        public string SituacaoIrregular { get; set; }
        public int DepartamentoUsuario { get; set; }
        public string TipoCampanha { get; set; }
        public int Funcao { get; set; }

        public string UltimoConato { get; set; }
        public string LoginUltimoUsuarioVendedor { get; set; }
        public string CodigoUltimoUsuario { get; set; }
        public string PerguntaAutorizacaoAtendimento { get; set; }
        public List<DadosCampanhaAtualizacaoModel> DadosCampanhaAtualizacao {get;set;}
    }

    /// <summary>
    /// Full vehicle stock record. Required plus MaxLength bound most strings: Chassi goes up to 17
    /// characters, and Placa, which has no Required, up to 7. Each Range bounds an int by digit
    /// count, so AnoFabricacao accepts 0..9999.
    /// </summary>
    public class VeiConsultaVeiculoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
        [Required]
        [MaxLength(100)]
        public string DesModelo { get; set; }
        public decimal? PrecoPublico { get; set; }
        public decimal? ValorVenda { get; set; }
        /// <summary>
        /// FreteVenda and ValSeguro are double? while the other prices are decimal?. C# has no
        /// implicit conversion between double and decimal, so combining them needs an explicit
        /// cast.
        /// </summary>
        public double? FreteVenda { get; set; }
        public double? ValSeguro { get; set; }
        public decimal? ValWeb { get; set; }
        public decimal? PrecoConcessionaria { get; set; }
        [Required]
        [MaxLength(10)]
        public string Cor { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesCor { get; set; }
        [MaxLength(7)]
        public string Placa { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoFabricacao { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Categoria { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesCategoria { get; set; }
        [Required]
        public char NovoUsado { get; set; }
        [MaxLength(11)]
        public string Renavam { get; set; }
        [Required]
        public char Combustivel { get; set; }
        [MaxLength(35)]
        public string Identificacao { get; set; }
        [MaxLength(40)]
        public string Observacao { get; set; }
        [MaxLength(10)]
        public string Pacote { get; set; }
        [Required]
        public DateTime DataFatura { get; set; }
        [Required]
        public DateTime DataEntrada { get; set; }
        public DateTime? DataVenda { get; set; }
        [Required]
        public DateTime DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public Int64? NotaEntrada { get; set; }
        [Required]
        [MaxLength(2)]
        public string Situacao { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesSituacao { get; set; }
        [Required]
        [MaxLength(900)]
        public string DesVeiculo { get; set; }
        public DateTime? DataFimReserva { get; set; }
        [MaxLength(40)]
        public string ObservacaoReserva { get; set; }
        public int? ClienteReserva { get; set; }
        public string NomeClienteReserva { get; set; }
        /// <summary>
        /// Because EmpresaVendedorReserva is nullable, Required does reject null here. When a value
        /// is present, Range keeps it within 0..999999.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int? EmpresaVendedorReserva { get; set; }
        public int? RevendaVendedorReserva { get; set; }
        public int? VendedorReserva { get; set; }
        public string NomeVendedorReserva { get; set; }
        [Required]
        public char Reservado { get; set; }
        [Required]
        public char TipoComercializacao { get; set; }
        [Required]
        public char TipoVeiculo { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Departamento { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int RevendaOrigem { get; set; }
        [MaxLength(144)]
        public string Opcionais { get; set; }
        public decimal? PrecoMinimoComercializacao { get; set; }
        /// <summary>
        /// MaxLength(-1) sets no length limit, so each photo byte array can be any size.
        /// </summary>
        [MaxLength(-1)]
        public byte[] FotoFrente { get; set; }
        [MaxLength(-1)]
        public byte[] FotoTraseira { get; set; }
        [MaxLength(-1)]
        public byte[] FotoLateral { get; set; }
        [MaxLength(-1)]
        public byte[] FotoInterna { get; set; }
        [MaxLength(-1)]
        public byte[] FotoDocumento { get; set; }
        [Required]
        public char RevisaoEntrega { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Pedido { get; set; }
        [MaxLength(4)]
        public string Acabamento { get; set; }
        public DateTime? DataProvavel { get; set; }
        public DateTime? DataProgramada { get; set; }
        [MaxLength(10)]
        public string PedidoFabrica { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Avaliacao { get; set; }
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Proprietario { get; set; }
        public string Origem { get; set; }
        /// <summary>
        /// DiasEstoque and ValorOpcional carry no attributes and default to 0.
        /// </summary>
        public int DiasEstoque { get; set; }
        public decimal ValorOpcional { get; set; }
        public int? UsuarioReserva { get; set; }
        public string NomeUsuarioReserva { get; set; }

    }
    public class VeiConfiguracaoPropostaPagPendenteModel
    {
        /// <summary>
        /// The user's functions are carried as a list of RespostaFuncao from the user-registry
        /// namespace, written with its full name. The list is null until assigned.
        /// </summary>
        public List<MelveLin.DTO.Models.Geral.Cadastro.Usuarios.RespostaFuncao> FuncoesUsuario { get; set; }        
    }
    public class VeiParametrosPropostaPagPendenteModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        public string EmpresaRevenda { get; set; }
        /// <summary>
        /// Usuario is nullable, so Required rejects a missing user code. Without a Range, any int
        /// is accepted otherwise.
        /// </summary>
        [Required]
        public int? Usuario { get; set; }
        /// <summary>
        /// RegularExpressionAttribute turns the int into its string and demands a whole-string
        /// match, so only 0 and 1 pass. Per the message, 0 picks the payment period and 1 the
        /// billing period. A value of 10 fails because "10" is two characters long.
        /// </summary>
        [RegularExpression(@"[01]", ErrorMessage = "Apenas números entre [0...1]: 0 -> Pagamento 1 -> Faturamento.")]
        public int DataPeriodo { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        public string Departamento { get; set; }
        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
        /// <summary>
        /// The four status bools cannot be left unset: an omitted one arrives as false.
        /// </summary>
        public bool AprovacaoGerencial { get; set; }
        public bool AprovacaoFinanceira { get; set; }
        public bool NotaEmitida { get; set; }
        public bool Encerrada { get; set; }        
    }
}
