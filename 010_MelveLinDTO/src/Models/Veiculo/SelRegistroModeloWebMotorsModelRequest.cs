/*
 * Adds a text brand code and an optional family number, each mapped to a column, to the shared
 * registry-search request.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroModeloWebMotorsModelRequest : BuscaSelRegistro
    {
        [Column("MARCA")]
        public string Marca { get; set; }

        [Column("FAMILA")]
        public int? Familia { get; set; }
    }
}
