/*
 * Pairs the new data for a Maistrib record with the base model that identifies the record being
 * updated.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrcamentoMaistribEstruturaUpdateModel 
    {
        public OfiOrcamentoMaistribModel NovosDadosRegistro { get; set; }
        public OfiOrcamentoMaistribBaseModel IdentificadorRegistro { get; set; }
    }
}
