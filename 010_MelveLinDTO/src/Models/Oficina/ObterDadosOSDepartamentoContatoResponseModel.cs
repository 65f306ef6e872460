using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Response dos Dados dos departamentos da Ordem de serviço
    /// </summary>
    public class ObterDadosOSDepartamentoContatoResponseModel
    {
        /// <summary>
        /// Cliente
        /// </summary>
        public int? Cliente { get; set; }

        /// <summary>
        /// Contato
        /// </summary>
        public long? Contato { get; set; }

        /// <summary>
        /// Departamento
        /// </summary>
        public int? Departamento { get; set; }
    }
}
