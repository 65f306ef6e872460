/*
 * Validates a ManutencaoFlexible record and maps it to ScaCadManutencaoFlexibleModel. The base
 * mapping sets IdManutencao to 0 and fills DtaInativacao only for status I. The update request
 * adds IdManutencao, which has no range limit, and writes it over that 0 after calling the base
 * mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;
using Microsoft.AspNetCore.Builder;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCadManutencaoFlexibleRequest
    {
        [Required]
        [StringLength(15, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. "), Column("COD_MANUTENCAO")]
        public string CodManutencao { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatória.")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. "), Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]", ErrorMessage = "Apenas os caracteres A -> Ativo ou I -> Inativo são permitidos"),Column("SITUACAO")]
        public char Situacao { get; set; }

        
        public virtual ScaCadManutencaoFlexibleModel GetRegistro()
		{            
			DateTime? dtaInativacao = null;

			if (Situacao.Equals('I')) dtaInativacao = DateTime.Now;

			return new ScaCadManutencaoFlexibleModel
			{
				CodManutencao = CodManutencao,
                Descricao = Descricao,
                DtaInativacao = dtaInativacao,
                IdManutencao = 0,
                Situacao = Situacao
            
			};
		}
    }
    public class ScaCadManutencaoFlexibleUpdateRequest : ScaCadManutencaoFlexibleRequest
    {
        [Required, Column("ID_MANUTENCAO")]
        public int IdManutencao { get; set; }
        
        public override ScaCadManutencaoFlexibleModel GetRegistro()
        {
            // The base mapping comes first, then the id. In the reverse order IdManutencao would
            // end up as 0.
            var res = base.GetRegistro();

            res.IdManutencao = this.IdManutencao;

            return res;
        }
    }
}
