using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    /// <summary>
    /// Model para retornar resultado da consulta/busca de placa em contas a pagar.
    /// </summary>
    public class ConsultaPlacaFiltroModel
    {
        /// <summary>
        /// Código da empresa que o usuário está logado. 
        /// </summary>
        [Required(ErrorMessage = "O campo 'Empresa' é obrigatório.")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código do usuário que está logado na aplicação. 
        /// </summary>
        public int Usuario { get; set; }

        /// <summary>
        /// Número da placa do veículo para procura. 
        /// </summary>
        public string Placa { get; set; }
        /// <summary>
        /// Número do chassi do veículo para procura. 
        /// </summary>
        public string Chassi { get; set; }

        /// <summary>
        /// Lista de Identificadores de Empresa e Revenda separados por vírgula.
        /// </summary>
        public string EmpresaRevenda { get; set; }
    }

    /// <summary>
    /// Model para retornar resultado da consulta/busca de placa em contas a pagar.
    /// </summary>
    public class ConsultaPlacaResultadoModel
    {
        /// <summary>
        /// Código da empresa que o usuário está logado.
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código da empresa do veículo.
        /// </summary>
        public int RevendaOrigem { get; set; }

        /// <summary>
        /// Código do veículo.
        /// </summary>
        public string Veiculo { get; set; }

        /// <summary>
        /// Descrição do modelo do veículo.
        /// </summary>
        public string DesModelo { get; set; }

        /// <summary>
        /// Localização do veiculo.
        /// </summary>
        public Char Localizacao { get; set; }

        /// <summary>
        /// Define se o veículo é aceito/permite lançamento de outras despesas.
        /// </summary>
        public char? AceitaLancamento { get; set; }
    }
}
