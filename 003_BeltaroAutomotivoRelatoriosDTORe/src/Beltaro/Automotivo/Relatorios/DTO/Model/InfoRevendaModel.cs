using System;

namespace Beltaro.Automotivo.Relatorios.DTO.Model
{
    /// <summary>
    /// Classe de informações gerais para integração dos relatórios
    /// </summary>
    public class InfoRevendaModel
    {
        /// <summary>
        /// Nome da empresa
        /// </summary>
        public string NomeEmpresa { get; set; }

        /// <summary>
        /// Razão social da empresa
        /// </summary>
        public string RazaoSocial { get; set; }

        /// <summary>
        /// Nome do usuário que está gerando o relatório
        /// </summary>
        public string NomeUsuario { get; set; }

        /// <summary>
        /// Data de geração do relatório
        /// </summary>
        public DateTime Data { get; set; }
    }
}
