/*
 * Extends BuscaSelRegistro with a flag saying whether multiple selections are allowed.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class UsuarioBuscaSelRegistro : BuscaSelRegistro
    {
        [Required()]
        public bool MultiplaEscolha { get; set; }
    }
}
