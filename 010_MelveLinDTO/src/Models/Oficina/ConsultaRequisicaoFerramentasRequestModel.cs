/*
 * Query filter in which nullable date bounds, nullable text and a nullable boolean let each
 * criterion be left out. Empresa and Revenda are plain integers that default to 0.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaRequisicaoFerramentasRequestModel
    {
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        public string Ferramenta { get; set; }
        public string Descricao { get; set; }
        public bool? DevolucaoFerramentasDanificadas { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
