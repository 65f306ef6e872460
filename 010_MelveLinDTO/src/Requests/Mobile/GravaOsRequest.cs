/*
 * Saves a service order with contact, category, mileage, prism, fuel level, the vehicle value as a
 * decimal and the completion date-time as a string.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class GravaOsRequest
    {
        public FilialRequest Filial { get; set; } 
        public long Contato { get; set; }
        public int Categoria { get; set; } 
        public int Km { get; set; }
        public int NroPrisma { get; set; }
        public int NivelCombustivel { get; set; }
        public string CorPrisma { get; set; } 
        public decimal ValorVeiculo { get; set; }
        public string DataHoraConclusao { get; set; } 

    }
}
