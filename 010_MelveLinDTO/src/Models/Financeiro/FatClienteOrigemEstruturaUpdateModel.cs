/*
 * Pairs a full FatClienteOrigemModel of new values with a FatClienteOrigemBaseModel that
 * identifies the record.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FatClienteOrigemEstruturaUpdateModel
    {
        public FatClienteOrigemModel NovosDadosRegistro { get; set; }
        public FatClienteOrigemBaseModel IdentificadorRegistro { get; set; }
    }
}
