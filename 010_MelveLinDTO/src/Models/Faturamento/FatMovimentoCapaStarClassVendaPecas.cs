using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Invoice header data for a parts sale. The Range limits cap each code at its digit count and
    /// reject negative values; for example, Contador accepts 0 to 99999. Required on non-nullable
    /// value types such as long, int, DateTime and char only checks for null, so it never fails for
    /// them: a zero number or a default date still passes. Required does reject a null string, and
    /// for a string it also rejects an empty or whitespace value. MaxLength on strings counts
    /// characters, so a Uf of three letters fails validation. The nullable fields (Contato,
    /// Departamento, Telefone, Cep and others) may be left unset. By its own summary, Contato is
    /// absent on a counter sale. The single-letter char fields take the codes listed in their
    /// summaries (F/J, T/O, C/L/N), but no attribute limits them to those letters, so any char
    /// passes.
    /// </summary>
    public class FatMovimentoCapaStarClassVendaPecas
    {
        /// <summary>
        /// Numero da Nota Fiscal.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// Serie da Nota Fiscal
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// Tipo da OS
        /// </summary>
        [MaxLength(6)]
        public string TipoOs { get; set; }

        /// <summary>
        /// Código do Contato
        /// Caso seja uma venda de balcão, não existirá o contato
        /// </summary>
        public long? Contato { get; set; }

        /// <summary>
        /// Data de Entrada/Saída.
        /// </summary>
        [Required]
        public DateTime DtaEntradaSaida { get; set; }

        /// <summary>
        /// Codigo do tipo de transacao.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Parte da Chave Única da Tabela (Fat_Movimento_CAPA)
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }

        /// <summary>
        /// código do Departamento
        /// </summary>
        public int? Departamento { get; set; }

        /// <summary>
        /// Código da Operação Original.
        /// </summary>
        public int? FatoperacaoOriginal { get; set; }

        /// <summary>
        /// Código do Cliente
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        /// <summary>
        /// Nome do Cliente.
        /// </summary>
        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }

        /// <summary>
        /// Código da Empresa.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Informa se o cliente é uma Pessoa (F)ísica ou (J)urídica.
        /// </summary>
        [Required]
        public char Fisjur { get; set; }

        /// <summary>
        /// DDD do Telefone
        /// </summary>
        public int? DddTelefone { get; set; }

        /// <summary>
        /// Telefone.
        /// </summary>
        public long? Telefone { get; set; }

        /// <summary>
        /// CPF Ou CNPJ do Consumidor.
        /// </summary>
        [MaxLength(14)]
        public string CpfCgc { get; set; }

        /// <summary>
        /// Municipio
        /// </summary>
        [MaxLength(50)]
        public string Municipio { get; set; }

        /// <summary>
        /// Estado do Município
        /// </summary>
        [MaxLength(2)]
        public string Uf { get; set; }

        /// <summary>
        /// CEP
        /// </summary>
        public int? Cep { get; set; }

        /// <summary>
        /// Indica se o documento é uma (T)roca ou a (O)riginal. Somente para consulta.
        /// </summary>
        public char? Identificacao { get; set; }

        /// <summary>
        /// Subtipo da transação.
        /// </summary>
        [Required]
        public char SubtipoTransacao { get; set; }

        /// <summary>
        /// Possui a Codificação do IBGE.
        /// </summary>
        public int? CodigoIbge { get; set; }

        /// <summary>
        /// Indica o status de documento, possui as informações (C)onfirmado, (L)iberado e (N)ormal.
        /// </summary>
        [Required]
        public char Status { get; set; }
    }
}
