/*
 * Validates a GrupoDefeito record with plain Required and MaxLength checks and maps it to
 * ScaCadGrupoDefeitoModel. The update request adds IdGrupoDefeito and copies it over the 0 set by
 * the base mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;
using Microsoft.AspNetCore.Builder;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCadGrupoDefeitoRequest
    {
        /// <summary>
        /// MaxLength counts string characters. A null code passes it but is stopped by Required.
        /// </summary>
        [Required, MaxLength(3)]
        [Column("COD_GRUPO_DEFEITO")]
        public string CodGrupoDefeito { get;set; }

        [Required, MaxLength(30)]
        [Column("DESCRICAO")]
        public string Descricao { get;set; }

        [Required]
        [Column("SITUACAO")]
        public char Situacao{ get; set; }

        public virtual ScaCadGrupoDefeitoModel GetRegistro()
		{            
			DateTime? dtaInativacao = null;

			if (Situacao.Equals('I')) dtaInativacao = DateTime.Now;

			return new ScaCadGrupoDefeitoModel
			{
				CodGrupoDefeito = CodGrupoDefeito,
                Descricao = Descricao,
                DtaInativacao = dtaInativacao,
                IdGrupoDefeito = 0,
                Situacao = Situacao
            
			};
		}

    }

    public class ScaCadGrupoDefeitoUpdateRequest : ScaCadGrupoDefeitoRequest
    {
         [Required]
         [Column("ID_GRUPO_DEFEITO")]
        public int IdGrupoDefeito { get; set; }

        public override ScaCadGrupoDefeitoModel GetRegistro()
		{
			var res = base.GetRegistro();

            res.IdGrupoDefeito = this.IdGrupoDefeito;

            return res;
		}
    }
}
