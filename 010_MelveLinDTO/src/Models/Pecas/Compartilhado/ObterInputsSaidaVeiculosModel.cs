namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Holds a single bool, HabilitaValorVeiculo, which defaults to false.
    /// </summary>
    public class ObterInputsSaidaVeiculosModel
    {
        public bool HabilitaValorVeiculo { get; set; }
    }
}
