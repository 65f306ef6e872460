/*
 * Validates a TipoOrdemServico record and maps it to ScaCadTipoOrdemServicoModel. GetRegistro is
 * virtual and returns IdTipoOrdemServico 0, which ScaCadTipoOrdemServicoUpdateRequest overrides
 * with its own id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;
using Microsoft.AspNetCore.Builder;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCadTipoOrdemServicoRequest
    {
        [Required(ErrorMessage = "O Código Tipo Ordem Serviço é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_TIPO_ORDEM_SERVICO")]
        public string CodTipoOrdemServico { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatória.")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]", ErrorMessage = "Apenas os caracteres A -> Ativo ou I -> Inativo são permitidos")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

         public virtual ScaCadTipoOrdemServicoModel GetRegistro()
		{
			DateTime? dtaInativacao = null;

			if (Situacao.Equals('I')) dtaInativacao = DateTime.Now;

			return new ScaCadTipoOrdemServicoModel
			{
				CodTipoOrdemServico = CodTipoOrdemServico,
                Descricao = Descricao,
                DtaInativacao = dtaInativacao,
                IdTipoOrdemServico = 0,
                Situacao = Situacao
            
			};
		}
    }

}
