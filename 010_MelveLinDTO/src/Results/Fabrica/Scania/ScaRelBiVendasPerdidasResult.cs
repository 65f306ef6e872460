/*
 * Defines two flat records for a DataAnnotations validator. The wide one holds origin and recovery
 * order fields, customer, product and dates, int counters per reason under shared Range limits,
 * and two parallel blocks of unconstrained strings. The narrow one repeats the order, recovery and
 * product fields with a recovery date. Range and MaxLength pass null and check only present
 * values, while Required rejects null. Nothing here computes totals, day counts or flags, so each
 * member is filled separately.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRelBiVendasPerdidasResult
    {
        /// <summary>
        /// MaxLength(20) treats null as valid, so DealerId may be absent, but 21 characters fail.
        /// </summary>
        [MaxLength(20)]
        public string DealerId { get; set; }
        public DateTime? DtaBase { get; set; }
        public int? OsOrigem { get; set; }

        /// <summary>
        /// Range also passes null, so only a present value is checked: 9999999 passes and 10000000
        /// fails with the 7-digit message.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int? OsRecuperacao { get; set; }

        [MaxLength(6)]
        public string TipoOsOrigem { get; set; }

        [MaxLength(6)]
        public string TipoOsRecup { get; set; }

        [MaxLength(3)]
        public string AgrupamentoOsOrigem { get; set; }

        [MaxLength(3)]
        public string AgrupamentoOsRecup { get; set; }

        /// <summary>
        /// Required rejects null, empty or whitespace, and MaxLength(70) then caps a present name.
        /// </summary>
        [Required]
        [MaxLength(70)]
        public string Cliente { get; set; }
        /// <summary>
        /// This is held as a number, so leading zeros are not kept: 0123 is stored as 123.
        /// </summary>
        public long? CnpjCpf { get; set; }

        [MaxLength(17)]
        public string IdentificacaoVeiculo { get; set; }

        [MaxLength(7)]
        public string StatusOs { get; set; }

        /// <summary>
        /// On a nullable DateTime, Required fails when the value is null, so this must be set
        /// before validation passes.
        /// </summary>
        [Required]
        public DateTime? DataAberturaOs { get; set; }
        public DateTime? DataFechamentoOs { get; set; }

        /// <summary>
        /// The range is 0 to 999: 999 passes and 1000 fails with the 3-digit message.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Linha { get; set; }

        [Required]
        [MaxLength(20)]
        public string Produto { get; set; }
        public string DescricaoServicosProprios { get; set; }
        public decimal? QtdeDispEstoque { get; set; }

        /// <summary>
        /// 999999 passes and 1000000 fails with the 6-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Qtde { get; set; }
        public string Marca { get; set; }

        [Required]
        [MaxLength(11)]
        public string TipoCliente { get; set; }
        public int? UserRespOrigem { get; set; }
        public int? UserRespRecup { get; set; }

        [MaxLength(7)]
        public string Situacao { get; set; }

        [MaxLength(5)]
        public string ApresentUser { get; set; }
        /// <summary>
        /// Four optional dates; nothing here requires them to be filled in order.
        /// </summary>
        public DateTime? Data1Apresentacao { get; set; }
        public DateTime? Data2Apresentacao { get; set; }
        public DateTime? Data3Apresentacao { get; set; }
        public DateTime? Data4Apresentacao { get; set; }

        [MaxLength(16)]
        public string Origem { get; set; }

        /// <summary>
        /// The 10-digit bound is a long literal, so RangeAttribute's double overload is used and
        /// the int is compared as a double; -1 fails with the 10-digit message.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Recuperacao { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int RecuperacaoAgendamento { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int RecuperacaoChecklist { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int RecuperacaoOficina { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int RecuperacaoOrcamentoAvulso { get; set; }
        /// <summary>
        /// It has no attributes, so any string or null is accepted.
        /// </summary>
        public string NegociacaoRecuperada { get; set; }

        /// <summary>
        /// Both branch names are Required and capped at 50 characters, so null, blank or
        /// 51-character values fail.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string FilialRecuperadora { get; set; }

        [Required]
        [MaxLength(50)]
        public string FilialVendaPerdida { get; set; }
        /// <summary>
        /// Nothing here derives TempoRecuperacaoDias from this date and DataVendaPerdida; all three
        /// are set independently.
        /// </summary>
        public DateTime? DataRecuperacao { get; set; }

        /// <summary>
        /// Required on a nullable DateTime, so null fails validation.
        /// </summary>
        [Required]
        public DateTime? DataVendaPerdida { get; set; }
        public int? TempoRecuperacaoDias { get; set; }

        /// <summary>
        /// Required with MaxLength(3): a non-blank value of up to three characters passes, while
        /// empty or four characters fail; the next member follows the same rule.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string RecuperacaoParcialTotal { get; set; }

        [Required]
        [MaxLength(3)]
        public string RecuperacaoAgendamentoSimNao { get; set; }

        /// <summary>
        /// From here through IndisponibilidadeRecursos, each int counter shares the same Required
        /// and 10-digit Range pair: 0 passes and -1 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int IndisponibilidadePeca { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Preco { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int CondicaoPagamento { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int IndisponibilidadeCliente { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int CreditoCadastro { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Especulacao { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int IndisponibilidadeMO { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int IndisponibilidadeServicoTerceiros { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int IndisponibilidadePecaFabricaBo { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int PrazoEntregaPelaFabrica { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int ErroEspecificacao { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Financiamento { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int DiferencaEstoqueFisicoContabil { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Reforma { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int RecusaProdutoServicoOfertado { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int ExpiracaoOrcamento { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int AtendidoLinhaProdutoAlternativo { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int IndisponibilidadeRecursos { get; set; }
        /// <summary>
        /// One unconstrained string for each suffix of the Recuperacao and reason counters above,
        /// Agendamento through IndisponibilidadeRecursos. Nothing links a string to its int
        /// counter.
        /// </summary>
        public string NaoRecuperacaoAgendamento { get; set; }
        public string NaoRecuperacaoChecklist { get; set; }
        public string NaoRecuperacaoOficina { get; set; }
        public string NaoRecuperacaoOrcamentoAvulso { get; set; }
        public string NaoRecuperacaoIndisponibilidadePeca { get; set; }
        public string NaoRecuperacaoPreco { get; set; }
        public string NaoRecuperacaoCondicaoPagamento { get; set; }
        public string NaoRecuperacaoIndisponibilidadeCliente { get; set; }
        public string NaoRecuperacaoCreditoCadastro { get; set; }
        public string NaoRecuperacaoEspeculacao { get; set; }
        public string NaoRecuperacaoIndisponibilidadeMO { get; set; }
        public string NaoRecuperacaoIndisponibilidadeServicoTerceiros { get; set; }
        public string NaoRecuperacaoIndisponibilidadePecaFabricaBo { get; set; }
        public string NaoRecuperacaoPrazoEntregaPelaFabrica { get; set; }
        public string NaoRecuperacaoErroEspecificacao { get; set; }
        public string NaoRecuperacaoFinanciamento { get; set; }
        public string NaoRecuperacaoDiferencaEstoqueFisicoContabil { get; set; }
        public string NaoRecuperacaoReforma { get; set; }
        public string NaoRecuperacaoRecusaProdutoServicoOfertado { get; set; }
        public string NaoRecuperacaoExpiracaoOrcamento { get; set; }
        public string NaoRecuperacaoAtendidoLinhaProdutoAlternativo { get; set; }
        public string NaoRecuperacaoIndisponibilidadeRecursos { get; set; }
        /// <summary>
        /// This is a string, not a sum computed from the NaoRecuperavel members below.
        /// </summary>
        public string TotalVpNaoRecuperaveis { get; set; }
        /// <summary>
        /// A second parallel block on the same suffixes, also unconstrained strings.
        /// </summary>
        public string NaoRecuperavelAgendamento { get; set; }
        public string NaoRecuperavelChecklist { get; set; }
        public string NaoRecuperavelOficina { get; set; }
        public string NaoRecuperavelOrcamentoAvulso { get; set; }
        public string NaoRecuperavelIndisponibilidadePeca { get; set; }
        public string NaoRecuperavelPreco { get; set; }
        public string NaoRecuperavelCondicaoPagamento { get; set; }
        public string NaoRecuperavelIndisponibilidadeCliente { get; set; }
        public string NaoRecuperavelCreditoCadastro { get; set; }
        public string NaoRecuperavelEspeculacao { get; set; }
        public string NaoRecuperavelIndisponibilidadeMO { get; set; }
        public string NaoRecuperavelIndisponibilidadeServicoTerceiros { get; set; }
        public string NaoRecuperavelIndisponibilidadePecaFabricaBo { get; set; }
        public string NaoRecuperavelPrazoEntregaPelaFabrica { get; set; }
        public string NaoRecuperavelErroEspecificacao { get; set; }
        public string NaoRecuperavelFinanciamento { get; set; }
        public string NaoRecuperavelDiferencaEstoqueFisicoContabil { get; set; }
        public string NaoRecuperavelReforma { get; set; }
        public string NaoRecuperavelRecusaProdutoServicoOfertado { get; set; }
        public string NaoRecuperavelExpiracaoOrcamento { get; set; }
        public string NaoRecuperavelAtendidoLinhaProdutoAlternativo { get; set; }
        public string NaoRecuperavelIndisponibilidadeRecursos { get; set; }
    }

    /// <summary>
    /// Narrow record repeating OsOrigem, OsRecuperacao, Recuperacao and Produto with the same Range
    /// and MaxLength limits as the wide record, plus a recovery date.
    /// </summary>
    public class ScaRelBiVendasPerdidasRecuperacaoResult
    {
        public int? OsOrigem { get; set; }

        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int? OsRecuperacao { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Recuperacao { get; set; }

        /// <summary>
        /// Unlike the wide record, Produto here is not Required, so null passes.
        /// </summary>
        [MaxLength(20)]
        public string Produto { get; set; }
        /// <summary>
        /// This is non-nullable here, so an unset value reads as DateTime.MinValue rather than null
        /// as in the wide record.
        /// </summary>
        public DateTime DataRecuperacao { get; set; }
    }
}
