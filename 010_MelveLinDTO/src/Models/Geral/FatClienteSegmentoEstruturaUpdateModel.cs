/*
 * Same update shape for client segments: new values go in NovosDadosRegistro, and the row to
 * locate goes in IdentificadorRegistro.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Geral
{
    public class FatClienteSegmentoEstruturaUpdateModel
    {
        public FatClienteSegmentoModel NovosDadosRegistro { get; set; }
        public FatClienteSegmentoBaseModel IdentificadorRegistro { get; set; }
    }
}
