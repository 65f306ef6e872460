/*
 * Request on a service order extending its base with an optional number, job and reference codes,
 * module category, code and version, program code, groups, a type character and visit and request
 * sequences.
 */
using MelveLin.DTO.Enum;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaOfiSolicitacaoModel : ScaOfiSolicitacaoBaseModel
    {
        public int? NroSolicitacao { get; set; }
        public string JobId { get; set; }
        public string Reference { get; set; }
        public char? Modulecategory { get; set; }
        public string Modulecode { get; set; }
        public string Moduleversion { get; set; }
        public string Programcode { get; set; }
        public string Maingroup { get; set; }
        public string Subgroup { get; set; }
        public char? Tipo { get; set; }
        public int SeqAtendimento { get; set; }
        public int SeqSolicitacao { get; set; }
    }
}
