/*
 * Extends the shared registry-search request with an optional model code mapped to the MODELO
 * column.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroWebMotorsVersaoRequest : BuscaSelRegistro
    {
        [Column("MODELO")]
        public int? Modelo { get; set; }
    }
}
