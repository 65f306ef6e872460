/*
 * Input for listing available optional items by company and model, with a Selecionados string and
 * an optional plate that may be null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// PROC Retornar Opcionais Disponiveis 
    /// </summary>
    public class SelRegistroVeiOpcionaisDisponiveis
    {
        public int Empresa { get; set; }

        public string Modelo { get; set; }

        public string Selecionados { get; set; }

        public string? Placa { get; set; }
    }
}
