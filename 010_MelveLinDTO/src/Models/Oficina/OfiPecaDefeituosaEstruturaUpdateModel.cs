/*
 * Pairs the new field values with the key of the record to update, as two separate request
 * objects.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
    {
    public class OfiPecaDefeituosaEstruturaUpdateModel
        {
        public OfiPecaDefeituosaRequest NovosDadosRegistro { get; set; }
        public OfiPecaDefeituosaBaseRequest IdentificadorRegistro { get; set; }
        }
    }
