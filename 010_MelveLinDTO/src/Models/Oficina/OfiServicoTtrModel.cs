using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Extends OfiServicoModel with a non-nullable situation date, a municipal code and a service
    /// tax code.
    /// </summary>
    public class OfiServicoTtrModel : OfiServicoModel
    {       
        public DateTime DataSituacao { get; set; }
        public string CodigoMunicipal { get; set; }
        public int CodigoTributacaoServico { get; set; }
    }
}
