/*
 * Pairs an optional int Total with a Descricao that Required rejects when it is null, empty or
 * whitespace, and that MaxLength rejects above 30 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Gestao
{

    public class ResultadoSqlDescricao
    {
        #region * Construtores *
        public ResultadoSqlDescricao()
        {
        }
        #endregion
        #region * Propriedades *

        public int? Total { get; set; }

        [Required]
        [MaxLength(30)]
        public string Descricao { get; set; }

        #endregion



    }
}
