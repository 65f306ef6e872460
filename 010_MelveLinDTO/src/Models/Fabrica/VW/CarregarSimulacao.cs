namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Request of the bank's carregarSimulacao call (BancoVWModulo.CarregarSimulacao): the id of the
    /// simulation stored on the negotiation or quote (ID_BANCOVW).
    /// </summary>
    public class CarregarSimulacao
    {
        public string IdSimulacao { get; set; }
    }
}
