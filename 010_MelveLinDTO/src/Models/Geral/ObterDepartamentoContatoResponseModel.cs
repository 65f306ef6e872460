/*
 * Holds the same three nullable fields as BuscaDefeitoOSResponseModel, without Column attributes.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ObterDepartamentoContatoResponseModel
    {
        public int? Cliente { get; set; }

        public long? Contato { get; set; }

        public int? Departamento { get; set; }
    }
}
