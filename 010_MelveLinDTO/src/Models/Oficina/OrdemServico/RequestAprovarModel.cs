/*
 * Every field except ObsAprovador carries [Required]. ValorVenda, ValorCusto and Fornecedor are
 * sent together with Usuario and UsuarioAprovador. None of the fields has a Range limit, unlike
 * the NfRemessaCampo requests.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RequestAprovarModel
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
        [Required]
        public decimal ValorVenda { get; set; }
        [Required]
        public decimal ValorCusto { get; set; }
        [Required]
        public int Fornecedor { get; set; }
        public string? ObsAprovador { get; set; }
    }
}
