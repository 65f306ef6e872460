/*
 * Validates a Falhas record and maps it to ScaCadFalhasModel. The base request sets IdFalha to 0
 * and fills DtaInativacao only for status I. The update request reuses that mapping and then puts
 * its own validated IdFalha in place.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;
using Microsoft.AspNetCore.Builder;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCadFalhasRequest
    {
        [Required(ErrorMessage = "O Codigo Falha é obrigatório."),
        StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("COD_FALHA")]
        public string CodFalha{ get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatório."),
        StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required(ErrorMessage = "A Situação é obrigatória."),
        RegularExpression("[AI]", ErrorMessage = "Apenas um caracter: A -> Ativo ou I -> Inativo são permitidos. ")]
        [Column("SITUACAO")]
        public char Situacao{ get; set; }

        public virtual ScaCadFalhasModel GetRegistro()
		{
			DateTime? dtaInativacao = null;

			// Any status other than I, including A, leaves DtaInativacao null. The date comes from
			// DateTime.Now, the local clock at the moment of mapping.
			if (Situacao.Equals('I')) dtaInativacao = DateTime.Now;

			return new ScaCadFalhasModel
			{
				CodFalha = CodFalha,
				Descricao= Descricao,
				DtaInativacao = dtaInativacao,
				IdFalha = 0,
				Situacao = Situacao
			};
		}

    }

    public class ScaCadFalhasUpdateRequest : ScaCadFalhasRequest
    {
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("IDFALHA")]
        public int IdFalha { get; set; }
        public override ScaCadFalhasModel GetRegistro()
		{
			// The base mapping runs first, so the id written next overrides its 0 while every
			// other field is kept.
			var res = base.GetRegistro();

            res.IdFalha = this.IdFalha;

            return res;
		}
    
    }

}
