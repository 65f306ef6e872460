/*
 * Describes one stock item's quantities: requested, already committed (nullable) and still to
 * commit, with the item code capped at 20 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas
{
    public class ComprometimentoItensRequest
    {        
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        public decimal Quantidade { get; set; }
        public decimal? QtdeComprometida { get; set; }
        public decimal AComprometer { get; set; }
    }
}
