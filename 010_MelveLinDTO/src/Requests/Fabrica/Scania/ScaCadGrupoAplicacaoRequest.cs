/*
 * Validates a GrupoAplicacao record and maps it to ScaCadGrupoAplicacaoModel. The update request
 * inherits the code, description and status rules, adds an id limited to 0 through 99, and reuses
 * the base mapping so that both paths apply the same inactivation rule.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;
using Microsoft.AspNetCore.Builder;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCadGrupoAplicacaoRequest
    {
        [Required(ErrorMessage = "O Codigo Grupo Aplicação é obrigatório."),
        StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("COD_GRUPO_APLICACAO")]
        public string CodGrupoAplicacao { get;set; }

        [Required(ErrorMessage = "A Descrição é obrigatório."),
        StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("DESCRICAO")]
        public string Descricao { get;set; }

        [Required(ErrorMessage = "A Situação é obrigatória."),
        RegularExpression("[AI]", ErrorMessage = "Apenas um caracter: A -> Ativo ou I -> Inativo são permitidos.")]
        [Column("SITUACAO")]
        public char Situacao{ get; set; }


       /// <summary>
       /// Builds a new model on each call with IdGrupoAplicacao 0, which the update subclass
       /// replaces. DtaInativacao is set to the current local time only when Situacao is I.
       /// </summary>
       public virtual ScaCadGrupoAplicacaoModel GetRegistro()
		{            
			DateTime? dtaInativacao = null;

			if (Situacao.Equals('I')) dtaInativacao = DateTime.Now;

			return new ScaCadGrupoAplicacaoModel
			{
				CodGrupoAplicacao = CodGrupoAplicacao,
                Descricao = Descricao,
                DtaInativacao = dtaInativacao,
                IdGrupoAplicacao = 0,
                Situacao = Situacao
            
			};
		}

    }
    public class ScaCadGrupoAplicacaoUpdateRequest : ScaCadGrupoAplicacaoRequest
    {
       [Required(ErrorMessage = "O IdGrupoAplicacao é obrigatório."),
        Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("ID_GRUPO_APLICACAO")]
        public int IdGrupoAplicacao { get; set; }

        public override ScaCadGrupoAplicacaoModel GetRegistro()
		{
			// The override keeps the base fields and the inactivation date and changes only the
			// id.
			var res = base.GetRegistro();

            res.IdGrupoAplicacao = this.IdGrupoAplicacao;

            return res;
		}
    }
}
