using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>Dados para pesquisa de clientes</summary>
    public class ProcurarClienteRequest
    {
        /// <summary>
        /// Required is always met by an int. Company and dealer default to 0 when omitted.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        /// <summary>Cliente</summary>
        public long? Cliente { get; set; }

        /// <summary>Cliente -> Nome</summary>
        public string NomeCliente { get; set; }

        /// <summary>Cliente -> Apelido/Fantasia</summary>
        public string Apelido { get; set; }

        /// <summary>Cliente -> DDD Telefone residencial</summary>
        public int? Ddd { get; set; }

        /// <summary>Cliente -> Telefone residencial número da chamada</summary>
        public long? Telefone { get; set; }

        /// <summary>Cliente -> DDD Telefone celular</summary>
        public int? DddCelular { get; set; }

        /// <summary>Cliente -> Telefone celular número da chamada</summary>
        public long? Celular { get; set; }

        /// <summary>Cliente -> Região</summary>
        public string SelRegiao { get; set; }

        /// <summary>Cliente -> Grupo</summary>
        public string SelGrupoCliente { get; set; }

        /// <summary>Cliente -> Código lista de eventos</summary>
        public string SelListaEventos { get; set; }

        /// <summary>Cliente -> Código do vendedor</summary>
        public string SelVendedor { get; set; }

        /// <summary>Cliente -> Número do DN</summary>
        public string NumeroDn { get; set; }

        /// <summary>Cliente -> Inscrição estadual</summary>
        public string InscricaoEstadual { get; set; }

        /// <summary>Cliente -> Email</summary>
        public string Email { get; set; }

        /// <summary>Cliente -> Cidade</summary>
        public string Cidade { get; set; }

        /// <summary>Cliente -> Cnpj/Cpf</summary>
        public string CnpjCpf { get; set; }

        /// <summary>Cliente -> Data de cadastro inicial</summary>
        public DateTime? DtaCadastroIni { get; set; }

        /// <summary>Cliente -> Data de cadastro final</summary>
        public DateTime? DtaCadastroFim { get; set; }

        /// <summary>Cliente -> Data de alteração inicial</summary>
        public DateTime? DtaAlteracaoIni { get; set; }

        /// <summary>Cliente -> Data de alteração final</summary>
        public DateTime? DtaAlteracaoFim { get; set; }

        /// <summary>Cliente -> Data do último movimento inicial</summary>
        public DateTime? DtaUltMovimentoIni { get; set; }

        /// <summary>Cliente -> Data do último movimento final</summary>
        public DateTime? DtaUltMovimentoFim { get; set; }

        /// <summary>Cliente -> Data da reserva de crédito inicial</summary>
        public DateTime? DtaReservaCreditoIni { get; set; }

        /// <summary>Cliente -> Data da reserva de crédito final</summary>
        public DateTime? DtaReservaCreditoFim { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so only 'S' or 'N' passes. Null skips
        /// validation.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S - cliente no bolsão  N - cliente não está no bolsão</summary>
        public char? ClienteSistematica { get; set; }

        /// <summary>
        /// Accepts only 'S' or 'N'. Null leaves the filter unset.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S - Manutencao VW Sim  N - Manutencao VW Não</summary>
        public char? ClienteBolsao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S - Oficina própria  N - Oficina não é própria</summary>
        public char? OficinaPropria { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Estoque próprio  N – Não está em estoque próprio</summary>
        public char? EstoqueProprio { get; set; }

        /// <summary>Cliente -> Tipo pessoa: F - Fisíca, J - Jurídica</summary>
        public int? TipoPessoa { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Tipo especial  N – Não é especial</summary>
        public char? TipoClienteEspecial { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Tipo normal  N – Não é normal</summary>
        public char? TipoClienteNormal { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Tipo prospecção  N – Não está em prospecção</summary>
        public char? TipoClienteProspeccao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Tipo lista negra  N – Não está em lista negra</summary>
        public char? TipoClienteListaNegra { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Tipo ouro  N – Não é do tipo ouro</summary>
        public char? TipoClienteOuro { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Tipo prata  N – Não é do tipo prata</summary>
        public char? TipoClientePrata { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Tipo bronze  N – Não é do tipo bronze</summary>
        public char? TipoClienteBronze { get; set; }

        /// <summary>
        /// Only 'S' or 'N' passes. Null means no filter.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Pessoa física titular  N – Não é pessoa física titular</summary>
        public char? PessoaFisicaTitular { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Pessoa física cônjuge  N – Não é pessoa física cônjuge</summary>
        public char? PessoaFisicaConjuge { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        /// <summary>Cliente -> S – Pessoa física dependente  N – Não é pessoa física dependente</summary>
        public char? PessoaFisicaDependente { get; set; }

        /// <summary>
        /// Flag passed with the search. The model itself does not read it.
        /// </summary>
        public bool ProcuraTelefoneCelular { get; set; }
    }
}
