/*
 * Carries the inputs and outputs of a Kaizen parts spreadsheet request. A filter holds Empresa,
 * Revenda, a base date and a one-letter sheet type. A default-parameters variant adds the offered
 * sheet types, each pairing a code with its description. The result pairs a file name with its
 * content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyPlanilhaKaizenPecasModel
    {
        public class ToyPlanilhaKaizenPecasFiltros {

            [Required]
            public int Empresa { get; set; }

            [Required]
            public int Revenda { get; set; }

            [Required]
            public DateTime DataBase { get; set; }

            /// <summary>
            /// RegularExpressionAttribute must match the whole value, so only a single C, S or M
            /// passes, while "CS" or "c" fail. An empty or null value passes the pattern and is
            /// rejected by [Required] instead.
            /// </summary>
            [Required]
            [RegularExpression("[CSM]", ErrorMessage = "Apenas os caracteres C, S ou M são permitidos")]
            public string TipoPlanilha { get; set; }

        }

        public class ToyPlanilhaKaizenPecasParametrosDefault : ToyPlanilhaKaizenPecasFiltros
        {
            /// <summary>
            /// Not initialized, so it is null until a caller assigns it.
            /// </summary>
            public List<ToyPlanilhaKaizenPecasFiltrosTipoPlanilha> ListaTipoPlanilha { get; set;}

        }
                
        public class ToyPlanilhaKaizenPecasFiltrosTipoPlanilha
        {

            public ToyPlanilhaKaizenPecasFiltrosTipoPlanilha(string tipoPlanilha, string descricao)
            {
                this.TipoPlanilha = tipoPlanilha;
                this.Descricao = descricao;
            }

            public string TipoPlanilha { get; set; }

            public string Descricao { get; set; }

        }

        public class ToyPlanilhaKaizenPecasArquivo
        {

            public string NomeArquivo { get; set; }

            public object Arquivo { get; set; }
        }
    }
}
