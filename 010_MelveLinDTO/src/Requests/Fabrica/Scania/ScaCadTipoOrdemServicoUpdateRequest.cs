/*
 * Extends the TipoOrdemServico request with an id limited to 0 through 99, and reuses the base
 * mapping, overwriting the 0 it sets with that id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;
using Microsoft.AspNetCore.Builder;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
   public class ScaCadTipoOrdemServicoUpdateRequest : ScaCadTipoOrdemServicoRequest
    {
         [Required(ErrorMessage = "O ID é obrigatório."),
         Range(0, 99, ErrorMessage = "O ID não pode ser maior que 2 dígitos")]
        [Column("ID_TIPO_ORDEM_SERVICO")]
        public int IdTipoOrdemServico { get; set; }

        public override ScaCadTipoOrdemServicoModel GetRegistro()
		{
			// The base mapping runs first, so the id assignment wins.
			var res = base.GetRegistro();

            res.IdTipoOrdemServico = this.IdTipoOrdemServico;

            return res;
		}
    }
}
