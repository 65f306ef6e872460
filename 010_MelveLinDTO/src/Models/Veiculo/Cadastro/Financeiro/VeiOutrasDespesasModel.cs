using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    /// <summary>
    /// Model que representa a tabela de outras despesas
    /// </summary>
    public class VeiOutrasDespesasModel
    {
        /// <summary>
        /// Código da empresa que o usuário está logado na aplicação. 
        /// </summary>
        [Required(ErrorMessage = "É obrigatório informar a empresa da aplicação.")]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda que o usuário está logado na aplicação. 
        /// </summary>
        [Required(ErrorMessage = "É obrigatório informar a revenda da aplicação.")]
        [Range(1, 99, ErrorMessage = "O campo aceita apenas valores entre 1 e 99.")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do usuário que está logado na aplicação. 
        /// </summary>
        [Required(ErrorMessage = "É obrigatório informar o código do usuário logado na aplicação.")]
        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int Usuario { get; set; }

        /// <summary>
        /// Número do veículo. 
        /// </summary>
        [Required(ErrorMessage = "O campo 'Veículo' é obrigatório.")]
        [MaxLength(20, ErrorMessage = "O campo aceita no máximo 20 caracteres.")]
        public string Veiculo { get; set; }
        /// <summary>
        /// Código da outra despesa. 
        /// </summary>
        [Required(ErrorMessage = "O campo 'Veículo' é obrigatório.")]
        [Range(1, 99999, ErrorMessage = "O campo aceita apenas valores entre 1 e 99999.")]
        public int Despesa { get; set; }
        /// <summary>
        /// Documento da outra despesa. 
        /// </summary>
        [Required(ErrorMessage = "O campo 'Documento' é obrigatório.")]
        [Range(0, 9999999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999999.")]
        public long Documento { get; set; }
        /// <summary>
        /// Contador da outra despesa. 
        /// </summary>
        [Required(ErrorMessage = "O campo 'Contador' é obrigatório.")]
        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int Contador { get; set; }
        /// <summary>
        /// Valor da outra despesa. 
        /// </summary>
        [Required(ErrorMessage = "O campo 'Valor' é obrigatório.")]
        [Range(-1000000000000000, 1000000000000000, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public double Valor { get; set; }
        /// <summary>
        /// Data da outra despesa. 
        /// </summary>
        [Required(ErrorMessage = "O campo 'Data' é obrigatório.")]
        public DateTime Data { get; set; }

        /// <summary>
        /// Indice financeiro da outra despesa. 
        /// </summary>
        [Range(0, 99, ErrorMessage = "O campo aceita apenas valores entre 0 e 99.")]
        public int? Indice { get; set; }

        /// <summary>
        /// Código da operação da outra despesa. 
        /// </summary>
        public int? Operacao { get; set; }

        /// <summary>
        /// Código do tipo da outra despesa: 0 NF - 1 OS - 2 SF
        /// </summary>
        [Required(ErrorMessage = "O campo 'Tipo' é obrigatório.")]
        [Range(0, 2, ErrorMessage = "O campo aceita apenas valores entre 0 e 2. [0 - NF, 1 - OS, 2 - SF]")]
        public int Tipo { get; set; }

        /// <summary>
        /// Descrição do tipo. 
        /// </summary>
        public string DescricaoTipo { get; set; }

        /// <summary>
        /// Compõe no custo contábil. 
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo aceita apenas os valores 'S' ou 'N'.")]
        public char? CompoeCustoContabil { get; set; }

        /// <summary>
        /// Observação da outra despesa. 
        /// </summary>
        [MaxLength(400, ErrorMessage = "O campo aceita no máximo 400 caracteres.")]
        public string Observacoes { get; set; }

        /// <summary>
        /// Localização do veiculo (L = Loja ou D = Deposito). 
        /// </summary>
        public Char? Localizacao { get; set; }

        /// <summary>
        /// Define se o veículo é aceito/permite lançamento de outras despesas.
        /// </summary>
        public char? AceitaLancamento { get; set; }

        /// <summary>
        /// Código do sinal da outra despesa (S ou N). 
        /// </summary>
        public char? Sinal { get; set; }

        /// <summary>
        /// Descrição da despesa.
        /// </summary>
        public string DesDespesa { get; set; }
    }
}
