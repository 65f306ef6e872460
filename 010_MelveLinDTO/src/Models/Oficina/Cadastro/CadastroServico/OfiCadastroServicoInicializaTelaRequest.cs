/*
 * Request with Empresa, Revenda and Usuario. Range bounds Empresa and Revenda to 0–999999, so
 * 1000000 or -1 fails validation; Usuario has no bound.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class OfiCadastroServicoInicializaTelaRequest
    {
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        public int Usuario { get; set; }
    }
}
