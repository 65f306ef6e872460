/*
 * Pairs a record's new field values with the key of the record being replaced, the same two inputs
 * CacOrigemTrafegoUpdateModel's constructor takes.
 */
using MelveLin.DTO.Models;

namespace MelveLin.DTO.Models.CRM
{
    public class CacOrigemTrafegoEstruturaUpdateModel
    {
        public OrigemTrafegoModel NovosDadosRegistro { get; set; }
        public CacOrigemTrafegoBaseModel IdentificadorRegistro { get; set; }
    }
}
