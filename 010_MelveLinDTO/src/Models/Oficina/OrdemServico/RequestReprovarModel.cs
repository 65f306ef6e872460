/*
 * Matches RequestAprovarModel without ValorVenda, ValorCusto and Fornecedor. The keys, Usuario and
 * UsuarioAprovador are [Required], and ObsAprovador stays optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RequestReprovarModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int NroRequisicao { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public int UsuarioAprovador { get; set; }
        public string? ObsAprovador { get; set; }
    }
}
