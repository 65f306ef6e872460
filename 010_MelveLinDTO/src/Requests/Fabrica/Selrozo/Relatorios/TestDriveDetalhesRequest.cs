/*
 * Adds three IdNivel keys and NomeColunaPesquisada to the inherited TestDriveRequest filter,
 * matching BuscaResgateDetalhesRequest field for field.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class TestDriveDetalhesRequest : TestDriveRequest
    {
        public string IdNivel1 { get; set; }
        public string IdNivel2 { get; set; }
        public string IdNivel3 { get; set; }

        public string NomeColunaPesquisada { get; set; }
    }
}
