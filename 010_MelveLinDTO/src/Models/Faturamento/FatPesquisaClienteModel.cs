using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Request SelRegistroReservaVeiculoCliente
    /// </summary>
    public class SelRegistroReservaVeiculoClienteRequest
    {
        /// <summary>
        /// A non-nullable int always satisfies Required, so 0 is accepted.
        /// </summary>
        [Required]
        /// <summary>empresa do vendedor</summary>
        public int Empresa { get; set; }

        [Required]
        /// <summary>revenda do vendedor</summary>
        public int Revenda { get; set; }

        //Paginação/filtros para FatCliente
        public string ClienteSelecionados { get; set; }

        //Paginação/filtros para FatPessoasjuridicas
        public string Selecionados { get; set; }
    }


    /// <summary>
    /// Request SelRegistroCliente
    /// </summary>
    public class SelRegistroClienteRequest
    {
        [Required]
        /// <summary>empresa do vendedor</summary>
        public int Empresa { get; set; }

        /// <summary>
        /// A non-nullable int always satisfies Required, so an absent value becomes 0.
        /// </summary>
        [Required]
        /// <summary>revenda do vendedor</summary>
        public int Revenda { get; set; }

        //Paginação/filtros para FatCliente
        public string Selecionados { get; set; }
    }

    /// <summary>
    /// Request SelRegistroAdministradora
    /// </summary>
    public class SelRegistroAdministradoraRequest
    {
        //Paginação/filtros para FatPessoasjuridicas
        public string Selecionados { get; set; }
    }

    /// <summary>
    /// Request SelRegistroVeiculosCliente
    /// </summary>
    public class SelRegistroVeiculosClienteRequest
    {
        /// <summary>
        /// Limited to 8 digits, from 0 to 99999999.
        /// </summary>
        [Required]
        [Range(0, 99999999)]
        /// <summary>codigo do cliente</summary>
        public int CodigoCliente { get; set; }

    }
}
