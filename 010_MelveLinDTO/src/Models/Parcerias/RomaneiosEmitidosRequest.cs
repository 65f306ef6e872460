/*
 * Query parameters for issued packing slips; only Empresa is non-nullable. The response type
 * repeats every slip field and adds an EmpresaRevenda text.
 */
using System;

namespace MelveLin.DTO.Models.Parcerias
{
    public class RomaneiosEmitidosRequest
    {
        public int Empresa { get; set; }
        public int? Revenda { get; set; }
        public string pedido { get; set; }
        public string cnpj { get; set; }
        public int? cliente { get; set; }
        public string nome { get; set; }
        public int? romaneio { get; set; }
        public DateTime? dataInicio { get; set; }
        public DateTime? dataFinal { get; set; }
    }

    public class RomaneiosEmitidosResponse : RomaneiosEmitidosModel
    {
        public string EmpresaRevenda { get; set; }
    }
}
