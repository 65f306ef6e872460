using Newtonsoft.Json.Linq;

namespace MelveLin.DTO.Results.Pecas
{
    /// <summary>
    /// Parts group within a department, with its discounts by payment condition.
    /// </summary>
    public class GrupoPecaDepartamentoResult
    {
        /// <summary>
        /// Empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda
        /// </summary>
        public int Revenda { get; set; }
  
        /// <summary>
        /// Grupo
        /// </summary>
        public int Grupo { get; set; }

        /// <summary>
        /// Descrição do Grupo
        /// </summary>
        public string DesGrupo { get; set; }

        /// <summary>
        /// Departamento
        /// </summary>
        public int Departamento { get; set; }

        /// <summary>
        /// Nome do Departamento
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// Marca
        /// </summary>
        public string Marca { get; set; }

        /// <summary>
        /// Discounts by payment condition. The list is null unless filled.
        /// </summary>
        public List<DescontoPagamento> DescontoPagamento { get; set; }
    }

    public class DescontoPagamento
    {
        public int Condicao { get; set; }
        public string DesCondicao { get; set; }
        /// <summary>
        /// PctDesconto is a decimal percentage.
        /// </summary>
        public decimal PctDesconto { get; set; }
    }
}
