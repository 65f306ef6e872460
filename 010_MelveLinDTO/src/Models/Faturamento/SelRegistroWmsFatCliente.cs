using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Modelo para consulta na tabela wms_fatcliente utilizando o procedimento vll_wms_fatcliente
    /// </summary>
    public class SelRegistroWmsFatCliente : BuscaSelRegistro
    {
        /// <summary>
        /// Required never fails on a non-nullable int, so a missing value arrives as 0.
        /// </summary>
        [Required]
        /// <summary>Filtro para consulta da empresa dentro da regiao do vendedor relacionado ao usuario</summary>
        public int empresa { get; set; }
        /// <summary>
        /// Required never fails on a non-nullable int, so an absent revenda is accepted as 0.
        /// </summary>
        [Required]
        /// <summary>Filtro para consulta da revenda dentro da regiao do vendedor relacionado ao usuario</summary>
        public int revenda { get; set; }
    }
}
