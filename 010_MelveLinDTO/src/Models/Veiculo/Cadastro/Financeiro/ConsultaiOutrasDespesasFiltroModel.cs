using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    /// <summary>
    /// Model é utilizado para filtrar a lista com o filtros opcionais, conforme as Empresas do usuário.
    /// </summary>
    public class ConsultaiOutrasDespesasFiltroModel
    {
        /// <summary>
        /// Número do veículo para procura. 
        /// </summary>
        public string Veiculo { get; set; }

        /// <summary>
        /// Placa do veículo para procura. 
        /// </summary>
        public string Placa { get; set; }

        /// <summary>
        /// Código da outra despesa. 
        /// </summary>
        public int? Despesa { get; set; }
        /// <summary>
        ///Documento da outra despesa. 
        /// </summary>
        public long? Documento { get; set; }
        /// <summary>
        /// Contador da outra despesa. 
        /// </summary>
        public int? Contador { get; set; }
        /// <summary>
        /// Indice financeiro da outra despesa. 
        /// </summary>
        public int? Indice { get; set; }

        /// <summary>
        /// Data inicial de outras despesas para pesquisa. 
        /// </summary>
        public DateTime? DataInicio { get; set; }

        /// <summary>
        /// Data final de outras despesas para pesquisa. 
        /// </summary>
        public DateTime? DataFim { get; set; }
        /// <summary>
        /// Código do tipo da outra despesa: 0 NF - 1 OS - 2 SF
        /// </summary>
        [Range(0, 2, ErrorMessage = "O campo aceita apenas os valores 0, 1, 2 ou nulo.")]
        public int? Tipo { get; set; }

        /// <summary>
        /// Número do chassi do veículo para procura. 
        /// </summary>
        public string Chassi { get; set; }

        /// <summary>
        /// Lista de Identificadores de Empresa e Revenda separados por vírgula.
        /// </summary>
        [Required(ErrorMessage = "É obrigatório selecionar ao menos uma Empresa/Revenda.")]
        public string EmpresaRevenda { get; set; }
    }
}
