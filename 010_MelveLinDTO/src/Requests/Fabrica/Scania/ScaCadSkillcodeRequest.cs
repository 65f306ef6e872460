/*
 * Validates a Skillcode record and maps it to ScaCadSkillcodeModel. The base mapping leaves
 * IdSkillcode at 0 and dates the record only when it is inactive. The update request, limited to
 * ids 0 through 99, calls that mapping and then overwrites the id, so both paths share one set of
 * field rules.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;
using Microsoft.AspNetCore.Builder;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCadSkillcodeRequest
    {
        [Required(ErrorMessage = "O Codigo Falha é obrigatório."),
        StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("COD_SKILLCODE")]
        public string CodSkillcode { get;set; }

        [Required(ErrorMessage = "A Descrição é obrigatório."),
        StringLength(80, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("DESCRICAO")]
        public string Descricao { get;set; }

        [Required(ErrorMessage = "A Situação é obrigatória."),
        RegularExpression("[AI]", ErrorMessage = "Apenas um caracter: A -> Ativo ou I -> Inativo são permitidos.")]
        [Column("SITUACAO")]
        public char Situacao{ get; set; }

        /// <summary>
        /// For status I, DtaInativacao takes DateTime.Now at the moment this method runs. For A it
        /// stays null.
        /// </summary>
        public virtual ScaCadSkillcodeModel GetRegistro()
		{            
			DateTime? dtaInativacao = null;

			if (Situacao.Equals('I')) dtaInativacao = DateTime.Now;

			return new ScaCadSkillcodeModel
			{
				CodSkillcode = CodSkillcode,
                Descricao = Descricao,
                DtaInativacao = dtaInativacao,
                IdSkillcode = 0,
                Situacao = Situacao
            
			};
		}
    }
    public class ScaCadSkillcodeUpdateRequest : ScaCadSkillcodeRequest
    {
        [Required(ErrorMessage = "O IdSkillcode é obrigatório."),
        Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("ID_SKILLCODE")]
        public int IdSkillcode { get; set; }

        public override ScaCadSkillcodeModel GetRegistro()
		{
			// The base fields are built first, and then only the id is replaced.
			var res = base.GetRegistro();

            res.IdSkillcode = this.IdSkillcode;

            return res;
		}
    }
}
