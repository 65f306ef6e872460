/*
 * Validates the fields of a ConjuntoGarantia record and turns them into a
 * ScaCadConjuntoGarantiaModel. The base request builds the model with IdCgarantia 0, and sets an
 * inactivation time only when the status is I. The update request calls that same builder and then
 * writes its own id over the 0, so create and update share one mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Scania;
using Microsoft.AspNetCore.Builder;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCadConjuntoGarantiaRequest
    {   
        [Required(ErrorMessage = "O Código do Fabricante é obrigatório.")]
        [Range(0, 99999999, ErrorMessage = "O identificador de {0} pode ter um valor entre {1} e {2}. ")]
        [Column("COD_FABRICANTE")]
        public int CodFabricante { get; set; }

        [Required(ErrorMessage = "O Código Conjunto Garantia é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_CGARANTIA")]
        public string CodCgarantia { get; set; }


        [Required(ErrorMessage = "A Descrição é obrigatória.")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DESCRICAO_CGARANTIA")]
        public string DescricaoCgarantia { get; set; }


        /// <summary>
        /// A non-nullable char always has a value, so it is the pattern that limits it to a single
        /// A or I.
        /// </summary>
        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]", ErrorMessage = "Apenas um caracter: A -> Ativo ou I -> Inativo são permitidos. ")]
        [Column("SITUACAO")]
        public char Situacao{ get; set; }
   
    public virtual ScaCadConjuntoGarantiaModel GetRegistro()
		{            
			DateTime? dtaInativacao = null;

			if (Situacao.Equals('I')) dtaInativacao = DateTime.Now;

			return new ScaCadConjuntoGarantiaModel
			{
				CodFabricante = CodFabricante,
				CodCgarantia = CodCgarantia,
				DescricaoCgarantia = DescricaoCgarantia,
				DtaInativacao = dtaInativacao,
				IdCgarantia = 0,
				Situacao = Situacao
			};
		}
    }

    public class ScaCadConjuntoGarantiaUpdateRequest : ScaCadConjuntoGarantiaRequest
    {

        [Required]
        [Range(0, 99, ErrorMessage = "Identificador de IdCgarantia pode ter um máximo de 2 digitos")]
        [Column("ID_CGARANTIA")]
        public int IdCgarantia { get; set; }
         public override ScaCadConjuntoGarantiaModel GetRegistro()
		{
			// The base mapping must run first, because the id assigned afterwards replaces the 0
			// it sets.
			var res = base.GetRegistro();

            res.IdCgarantia = this.IdCgarantia;

            return res;
		}
    }

   
    
}
