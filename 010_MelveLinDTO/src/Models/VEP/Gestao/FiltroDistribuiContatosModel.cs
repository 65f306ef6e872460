using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP.Gestao
{
    /// <summary>
    /// Contact distribution filter; adds company, dealership and salesperson source to the client
    /// criteria.
    /// </summary>
    public class FiltroDistribuiContatosModel : ClienteModel
    {
        /// <summary>
        /// Empresa
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        ///  Revenda
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Código do vendedor
        /// </summary>
        public string Vendedor { get; set; }
        /// <summary>
        /// Origem do vendedor
        /// </summary>
        /// <example>0 --> Carteira,  1 --> Última Venda</example>
        [RegularExpression("[01]", ErrorMessage = "0 --> Carteira,  1 --> Última Venda")]
        public int OrigemVendedor { get; set; }
        /// <summary>
        /// Considerar Clientes de SA Concessionária
        /// </summary>
        public bool ClienteCarteiraTipoBalcao { get; set; }
        /// <summary>
        /// Considerar Clientes de SA Teleatendimento
        /// </summary>
        public bool ClienteCarteiraTipoTelePecas { get; set; }
        /// <summary>
        /// Considerar Clientes de SA Externo
        /// </summary>
        public bool ClienteCarteiraTipoExterno { get; set; }
    }
}
