namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Extra data of the AutoShop follow-up sheet's paged queries: the vehicle's chassis, bound
    /// to the queries' :Chassi parameter.
    /// </summary>
    public class DadosAdicionaisFichaSeguimentoAutoShop
    {
        public string Chassi { get; set; }
    }
}
