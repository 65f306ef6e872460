using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe model para encontrar dados
    /// </summary>
    public class FatRegiaoUsuarioVendedorModel
    {
        /// <summary>
        /// Região
        /// </summary>
        [Required][Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Regiao { get; set; }

        /// <summary>
        /// Descrição da região
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string DesRegiao { get; set; } = null!;

    }

    /// <summary>
    /// classe de parametros para fatRegiaoUsuarioVendedor sel registro
    /// </summary>
    public class FatRegiaoSelRegistroUsuarioVendedorModel : BuscaSelRegistro
    {
        /// <summary>
        /// Usuário Vendedor
        /// </summary>
        public string?  UsuarioVendedor { get; set; } = null!;
        /// <summary>
        /// Indica se permite a escolha de vários registros
        /// </summary>
        public bool MultiplaEscolha { get; set; } = false;

    }
}
